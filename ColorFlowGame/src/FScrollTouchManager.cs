/*
 * Touch manager with a scrolling flag: while the flag is set, Update skips the base touch
 * dispatch, and any change of the flag cancels and drops the current single-touch target.
 */
using UnityEngine;

/**
	Wraps the project FTouchManager. 
*/

public class FScrollTouchManager : FTouchManager
{
    protected bool _isScrolling;

    public FScrollTouchManager():base()
    {

    }

    public override void Update() {
        if (_isScrolling) {
            return;
        }
        base.Update();            
    }

    public virtual bool isScrolling {
        get {
            return _isScrolling;
        }
        set {
            if (value != _isScrolling) {
                _isScrolling = value;
                if (_theSingleTouchable != null) {
                    // The cancel receives a new, empty FTouch.
                    _theSingleTouchable.HandleSingleTouchCanceled(new FTouch());				
                    _theSingleTouchable = null;
                }
            }
        }
    }
}
