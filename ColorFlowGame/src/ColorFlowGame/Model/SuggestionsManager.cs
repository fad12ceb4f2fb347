/*
 * Controls when in-game hints appear. A static budget per suggestion type limits how many times
 * each type can be accepted, and this budget is shared by every instance. SuggestionRequired
 * raises OnSuggestionRequired while budget remains. RegisterSuggestion keeps an active suggestion
 * in one of two lists, aha or level, spending budget and ending earlier aha suggestions. When the
 * GameStatus is empty, every public method does nothing or returns false.
 */
using System;
using System.Collections.Generic;
using ColorFlowGame.Views.Controls;
using System.Linq;
using ColorFlowGame.Model;

namespace ColorFlowGame.Model
{
    using UnityEngine;
    
    public class SuggestionRequiredEventArgs : EventArgs
    {
        public SuggestionRequiredEventArgs(SuggestionType suggestionType, object target)
        {
            SuggestionType = suggestionType;
            Target = target;
        }

        public SuggestionType SuggestionType { get; set; }

        public object Target { get; set; }
    }

    public class SuggestionsManager
    {
        private event EventHandler<SuggestionRequiredEventArgs> OnSuggestionRequiredEventHandler;

        /// <summary>
        /// Static, so budgets are shared by all instances and are not reset by this class. Only
        /// RegisterSuggestion lowers them. A type missing from this table makes the indexer in
        /// CanShowSuggestion throw KeyNotFoundException.
        /// </summary>
        public static Dictionary<SuggestionType, int> sShowSuggestionCount = new Dictionary
            <SuggestionType, int>()
                {
                     {SuggestionType.Noob, 1},
                     {SuggestionType.Combine, 1},
                     {SuggestionType.NoDragObjective, 2},
                     {SuggestionType.NoNoNoDragObjective, 2},
                     {SuggestionType.AhaGreenBeatsYellowAndBlue, 1},
                     {SuggestionType.ColorMarkedNodesWithIndicatedColor, 1},
                     {SuggestionType.ThereIsABridgeThere, 1},
                     {SuggestionType.Spartaaa, 1},
                     {SuggestionType.AhaSpartaa, 1},
                     {SuggestionType.UseLessMoves, 1},
                };    
    
        public event EventHandler<SuggestionRequiredEventArgs> OnSuggestionRequired
        {
            add
            {
                OnSuggestionRequiredEventHandler += value;
            }
            remove
            {
                OnSuggestionRequiredEventHandler -= value;
            }
        }

        private List<GraphSuggestion> mLevelSuggestions = new List<GraphSuggestion>();
        private List<GraphSuggestion> mAhaSuggestions = new List<GraphSuggestion>();

        private GameStatus mGameStatus;

        public SuggestionsManager(GameStatus gameStatus)
        {
            mGameStatus = gameStatus;
        }

        public bool CanShowSuggestion(SuggestionType suggestionType)
        {
            if (mGameStatus.IsEmptyGameStatus)
            {
                return false;
            }
            
            return sShowSuggestionCount[suggestionType] > 0;
        }

        public void SuggestionRequired(SuggestionType suggestionType, object target)
        {
            // Raising the event does not spend budget; only a later RegisterSuggestion does.
            if (!CanShowSuggestion(suggestionType) || mGameStatus.IsEmptyGameStatus)
            {
                return;
            }

            // Copies the handler before the null check so that an unsubscription in between cannot
            // leave a null to invoke.
            EventHandler<SuggestionRequiredEventArgs> handler = OnSuggestionRequiredEventHandler;

            if (handler != null)
            {
                handler(this, new SuggestionRequiredEventArgs(suggestionType, target));
            }
        }

        public bool RegisterSuggestion(SuggestionType suggestionType, GraphSuggestion suggestion)
        {
            if (mGameStatus.IsEmptyGameStatus)
            {
                return false;
            }

            // AhaSuggestion and NoDragMarkedNodesSuggestion go to the aha list; every other
            // suggestion goes to the level list.
            bool isAha = (suggestion is AhaSuggestion || suggestion is NoDragMarkedNodesSuggestion);

            // Accepted when the type is UseLessMoves or when the matching list is empty. For
            // example, an aha suggestion is rejected while one aha suggestion is active, but a
            // level suggestion is accepted when only the aha list has entries.
            if (suggestionType == SuggestionType.UseLessMoves
                || (!((isAha) && mAhaSuggestions.Count > 0) && !((!isAha) && mLevelSuggestions.Count > 0)))
            {
                sShowSuggestionCount[suggestionType]--;

                Debug.Log("+++++ Adding suggestion +++++ " + suggestion);

                // The unforced clear ends and removes only aha suggestions, so an accepted
                // UseLessMoves suggestion can sit beside an existing level suggestion.
                this.ClearSuggestions(false);

                if (isAha)
                {
                    mAhaSuggestions.Add(suggestion);
                }
                else
                {
                    mLevelSuggestions.Add(suggestion);
                }

                return true;
            }
            else
            {
                // On rejection, if both the new suggestion and the first active aha suggestion are
                // NoDragMarkedNodesSuggestion, the existing arrow is moved to the new target.
                var firstSuggestion = mAhaSuggestions.FirstOrDefault() as NoDragMarkedNodesSuggestion;

                if (suggestion is NoDragMarkedNodesSuggestion && firstSuggestion != null)
                {
                    var newSuggestion = suggestion as NoDragMarkedNodesSuggestion;
                    firstSuggestion.UpdateSuggestionArrow(newSuggestion.Target);
                }

                return false;
            }
        }

        /// <summary>
        /// Aha suggestions are always ended and removed. Level suggestions are ended only when
        /// forced is true, and forced is passed on to each End call.
        /// </summary>
        public void ClearSuggestions(bool forced)
        {
            if (mGameStatus.IsEmptyGameStatus)
            {
                return;
            }

            Debug.Log("**** Ending aha suggestions: " + mAhaSuggestions.Count);
            Debug.Log("**** Ending level suggestions: " + mLevelSuggestions.Count);

            mAhaSuggestions.ForEach(s => { s.End(forced); });
            mAhaSuggestions.Clear();

            if (forced)
            {
                mLevelSuggestions.ForEach(s => { s.End(forced); });
                mLevelSuggestions.Clear();
            }
        }
    }
}
