/*
 * Backs the hints popup for one level of a pack. It builds a per-level list of hint copies marked
 * locked or unlocked, spends one owned hint to unlock the next locked entry, and starts hint
 * purchases. LoadHints must run before CanUnlockTip or the UnlockTip command, because both read
 * the Hints list, which stays null until it is loaded. Load subscribes to purchase and reward
 * events so that any purchase or hint reward rebuilds the list, and Unload removes those handlers.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using ColorFlowGame.Model;
using ColorFlowGame.Views.Command;
using UnityEngine;

namespace ColorFlowGame.ViewModels
{
    public class TipsPopupViewModel:BaseViewModel
    {
        /// <summary>
        /// One-based level number as the popup receives it; loadHints and unlockTip convert it to a
        /// zero-based index.
        /// </summary>
        private int mLevel;
        private LevelPack mPack;
        private List<Hint> mHints;
        private bool mAttached;

        public TipsPopupViewModel(LevelPack pack, int level)
            : base()
        {
            this.mPack = pack;
            this.mLevel = level;
            
            this.BuyHints = new RelayCommand<StoreProduct>((p)=>buyHints(p));
            // The bool parameter chooses whether the list refresh after unlocking is delayed.
            this.UnlockTip = new RelayCommand<bool>((delayEvent) => unlockTip(delayEvent));
        }

        public LevelPack Pack
        {
            get{
                return this.mPack;
            }
        }

        public int Level
        {
            get{
                return this.mLevel;
            }
        }

        public List<Hint> Hints
        {
            get { return this.mHints; }
            set
            {
                // Assigning the same list instance raises no notification, so callers pass a new
                // list (ToList) to force a refresh.
                if (this.mHints != value)
                {
                    this.mHints = value;
                    NotifyPropertyChanged("Hints");
                }
            }
        }

        public ICommand BuyHints { get; private set; }
        public ICommand UnlockTip { get;private set; }

        public bool CanUnlockTip()
        {
            // Requires at least one owned hint and at least one locked entry; Hints must already
            // be loaded, because Any on a null list throws.
            return StoreManager.Instance.Products.Hints > 0 && this.Hints.Any(h => h.IsLocked);
        }

        public void LoadHints(LevelPack pack, int level){
            this.mPack = pack;
            this.mLevel = level;

            this.loadHints(this.mPack.Id, this.mLevel);
        }


        public override void Load()
        {
            base.Load();

            Debug.Log("TipsPopupViewModel -> Load");

            StoreManager.Instance.Products.OnProductPurchased += new EventHandler(this.hintsBought);
            StoreManager.Instance.Products.OnHintsRewarded += new EventHandler(this.hintsBought);

            this.mAttached = true;
        }

        public override void Unload()
        {
            base.Unload();

            Debug.Log("TipsPopupViewModel -> Unload");

            if (this.mAttached)
            {
                StoreManager.Instance.Products.OnProductPurchased -= new EventHandler(this.hintsBought);
                StoreManager.Instance.Products.OnHintsRewarded -= new EventHandler(this.hintsBought);

                this.mAttached = false;
            }
        }

        private void unlockTip(bool delayEvent)
        {
            if (!this.CanUnlockTip())
            {
                return;
            }

            int i = 0;
            // Only the first locked hint is unlocked, and i gives its position in the level's
            // list, so the saved unlock matches the index that loadHints reads back.
            foreach (Hint h in this.Hints)
            {
                if (h.IsLocked)
                {
                    // The hint is used before the zero check in logFlurryEventIfNecessary, so that
                    // check sees the count left after this unlock.
                    StoreManager.Instance.Products.UseHint();

                    FlowGameMain.Instance.AddEvent(new testconsoleflow.FlowColor.Sources.Persistence.CloudSync.Events.HintUsed
                    {
                        Timestamp = System.DateTime.UtcNow
                    });

                    this.logFlurryEventIfNecessary();

                    // mLevel - 1 is the same zero-based level that loadHints passes to
                    // IsHintUnlocked; setting IsLocked on the local copy updates the current list
                    // without a reload.
                    Hint.UnlockHint(this.mPack.Id, this.mLevel - 1, i);
                    h.IsLocked = false;

                    if (delayEvent)
                    {
                        // Waits 0.4 seconds through a Go tween before publishing the list, which
                        // delays the popup's change notification; ToList makes a new instance so
                        // the Hints setter does not skip it.
                        Go.to(this, 0.4f, new GoTweenConfig().onComplete(a => this.Hints = this.Hints.ToList()));
                    }
                    else
                    {
                        this.Hints = this.Hints.ToList();
                    }
                    return;
                }
                i++;
            }
        }


        private void logFlurryEventIfNecessary()
        {
            // Runs after UseHint, so it reports when the owned count is zero; for pack Id 3 and
            // Level 7 the LevelCode is P3_L7.
            if (StoreManager.Instance.Products.Hints == 0)
            {
                //log event
                Debug.Log("Flurry -> Finished hints");
                Dictionary<string, string> eventParams = new Dictionary<string, string>();
                eventParams.Add("LevelCode", string.Format("P{0}_L{1}",this.Pack.Id,this.Level));
                eventParams.Add("Pack", this.Pack.Name);
                eventParams.Add("Level", this.Level.ToString());
                FlurryWrapper.LogEvent("FinishedHints",eventParams);
            }
        }

        private void buyHints(StoreProduct p)
        {
            StoreManager.Instance.PurchaseProduct(p.ProductIdentifier);
        }

        private void hintsBought(object sender, EventArgs e)
        {
            Debug.Log("TipsPopupViewModel -> Hints bought!!!");

            // Rebuilds from the stored pack and level, so a non-null pack must have been set by
            // the constructor or by LoadHints.
            this.loadHints(this.mPack.Id, this.mLevel);
        }

        private void loadHints(int packId, int level)
        {
            // An unknown pack or an out-of-range level yields an empty list rather than null, so
            // CanUnlockTip can still be called.
            if (!AnimatedHintDefinitions.Hints.ContainsKey(packId))
            {
                this.Hints = new List<Hint>();
                return;
            }

            List<List<Hint>> packHints = AnimatedHintDefinitions.Hints[packId];
            Debug.Log(level);
            //because level is 1..max
            level--;
            // For example, level 1 becomes index 0, while level 0 or a level past the pack's hint
            // lists gives the empty list.
            if (level < 0 || level >= packHints.Count)
            {
                this.Hints = new List<Hint>();
                return;
            }

            List<Hint> hints = new List<Hint>();

            int i = 0;
            foreach(Hint hint in packHints[level]){
                // Clones each definition so that setting IsLocked never changes the shared
                // AnimatedHintDefinitions entries.
                Hint h = hint.Clone();
                h.IsLocked = !Hint.IsHintUnlocked(packId, level, i++);

                hints.Add(h);
            }

            this.Hints = hints;
        }
    }
}
