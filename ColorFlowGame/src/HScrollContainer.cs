/*
 * Horizontal paging scroller with magnets. Dragging moves the content by a doubled touch delta,
 * damped more as the drag grows, while a smoothed speed is kept. On release or cancel,
 * SetClosestMagnet moves the target one magnet on from the last reached one in the direction of
 * that speed, or keeps the nearest magnet when the speed is too low. SignalWillReachMagnet then
 * fires and plays a slide sound when the target changes, and MagnetsMove eases the content toward
 * the target until it settles.
 */
using System;
using System.Linq;
using UnityEngine;
using ColorFlowGame.Model;

public class HScrollContainer : FScrollContainer
{
    /// <summary>
    /// When the accepted touch began; releasing within 0.2 s of it counts as a short tap.
    /// </summary>
    private float _scrollStartTime;
    /// <summary>
    /// Index the next step starts from; -1 until a magnet is reached, a step is taken or
    /// MoveContentTo runs.
    /// </summary>
    int _previousClosestMagnetIdx = -1;

    public event MagnetReachDelegate SignalWillReachMagnet;

    public HScrollContainer(float width, float height) : base(width, height)
    {
        _magnetsStrength = 99999;
        SignalMagnetReach += HScrollContainer_SignalMagnetReach;
        SignalWillReachMagnet += HScrollContainer_SignalWillReachMagnet;
    }

    void HScrollContainer_SignalMagnetReach(FScrollContainer scrollContainer, int magnetIdx)
    {
        _previousClosestMagnetIdx = magnetIdx;
        Debug.Log("_previousClosestMagnetIdx = " + _previousClosestMagnetIdx);
    }

    /// <summary>
    /// Last index sent through SignalWillReachMagnet. While it is -1 the sound is skipped, and a
    /// repeat such as 3 -&gt; 3 is silent.
    /// </summary>
    int prevMagnetIdx = -1;

    void HScrollContainer_SignalWillReachMagnet(FScrollContainer scrollContainer, int magnetIdx)
    {
        Debug.Log("HScrollContainer_SignalWillReachMagnet " + _previousClosestMagnetIdx + " -> " + magnetIdx);
        if (GameSettings.SoundsEnabled && prevMagnetIdx != magnetIdx && prevMagnetIdx != -1) {
            SoundManager.PlaySound("Slide");
        }
        prevMagnetIdx = magnetIdx;
    }

    public override bool MoveContentTo(Vector2 v, float duration)
    {
        var result = base.MoveContentTo(v, duration);
        SetClosestMagnet();
        _previousClosestMagnetIdx = _closestMagnetIdx;
        // Because it is seeded here, even the first release plays the sound if it targets another
        // magnet.
        if (prevMagnetIdx == -1) {
            prevMagnetIdx = _closestMagnetIdx;
        }
        return result;
    }

    protected override void SetClosestMagnet()
    {
        base.SetClosestMagnet();

        Debug.Log("Scrolling speed: " + _scrollingSpeed);

        // A short tap uses limit 0 and the signed length of the whole gesture, so _totalScroll
        // (3,4) gives (5,0) and steps forward. A longer gesture needs the stored x speed to exceed
        // 1.
        var isShortTap = Time.time - _scrollStartTime < 0.2f;
        var speedLimit = isShortTap == true ? 0f : 1f;
        
        Vector2 scrollingSpeed = isShortTap == true ? getHSpeed(_totalScroll) : _scrollingSpeed;

        if (Math.Abs(scrollingSpeed.x) < 0.0001 && Math.Abs(scrollingSpeed.y) < 0.0001) {
            scrollingSpeed = _scrollingSpeed;
        }

        Debug.Log(string.Format("({0} => {1} isShortTap={2} speedLimit={3} scrollingSpeed={4}) totalScroll={5}",
        _previousClosestMagnetIdx, 
        _closestMagnetIdx, 
        isShortTap, 
        speedLimit, 
        scrollingSpeed, 
        getHSpeed(_totalScroll)));

        // The step is counted from the last reached magnet rather than the nearest one, and the
        // bounds checks keep the new index within 0..Count-1.
        if (_previousClosestMagnetIdx >= 0 && _previousClosestMagnetIdx < _magnets.Count) {

            if (scrollingSpeed.x > speedLimit && _previousClosestMagnetIdx < _magnets.Count - 1) {
                _closestMagnetIdx = _previousClosestMagnetIdx + 1;
                _previousClosestMagnetIdx = _closestMagnetIdx;
                _closestMagnet = magnets[_closestMagnetIdx];
                Debug.Log("====> Done + 1");
            } else if (scrollingSpeed.x < -speedLimit && _previousClosestMagnetIdx > 0) {
                _closestMagnetIdx = _previousClosestMagnetIdx - 1;
                _previousClosestMagnetIdx = _closestMagnetIdx;
                _closestMagnet = magnets[_closestMagnetIdx];
                Debug.Log("====> Done - 1");
            } else {
                _scrollingSpeed = new Vector2();
            }
        }
    }

    protected override void Move()
    {
        Debug.Log("Moving");
        base.Move();
    }

    protected override bool MagnetsMove()
    {
        // Each call moves the content 10% of the way to the target, so 10 units away moves 1, then
        // 0.9. It returns true while a step exceeds about 0.32 units (squared 0.1), and border
        // clamping can stop it sooner.
        if (_magnets.Count > 0) {

            if (_closestMagnetIdx == -1) {
                SetClosestMagnet();
            }

            _scrollingSpeed *= 0.97f;
            var startingPos = _contentContainer.GetPosition();

            var v = _closestMagnet - startingPos;
            startingPos += v * 0.1f;

            var orighinalPos = _contentContainer.GetPosition();

            _contentContainer.SetPosition(startingPos);
            CheckContentBorders();

            var diff = _contentContainer.GetPosition() - orighinalPos;
            
            return diff.sqrMagnitude > 0.1f;
        }
        return false;
    }

    private float _dragDistance = 0;

    public override bool HandleSingleTouchBegan(FTouch touch)
    {
        _dragDistance = 0;
        var result = base.HandleSingleTouchBegan(touch);
        if (_isTouchDown) {
            _scrollStartTime = Time.time;
        }
        return result;
    }

    public override void HandleSingleTouchMoved(FTouch touch)
    {
        touch.deltaPosition = 2 * touch.deltaPosition;
        _dragDistance += touch.deltaPosition.x;

        if (_isTouchDown) {
            // Once the gesture's length exceeds 1, the manager switches to scrolling, which
            // cancels its other single-touch target and pauses its Update.
            if (!this._touchManager.isScrolling) {
                _totalScroll += touch.deltaPosition;
                if (_totalScroll.sqrMagnitude>1) {
                    _touchManager.isScrolling = true;
                }
            }

            Debug.Log(_dragDistance);

            // Past half the screen width, the doubled delta is scaled by the cube of
            // halfWidth/|drag|. With halfWidth 480 and drag 960 the ratio is 0.5, so the content
            // moves delta*0.125.
            if (Math.Abs(_dragDistance) > Futile.screen.halfWidth) {
                var screenRatio = Futile.screen.halfWidth / Math.Abs(_dragDistance);
                Debug.Log("Daa " + screenRatio);

                _scrollingSpeed = touch.deltaPosition * screenRatio * screenRatio * screenRatio;
                Move();
            } else {
                // Here the content moves by the raw doubled delta. The stored speed then becomes
                // 30% of the old speed plus 70% of the delta collapsed onto x, capped at length
                // 0.2.
                var a = _scrollingSpeed;
                _scrollingSpeed = touch.deltaPosition;
                Move();

                var a_sign = a.x != 0 ? Mathf.Sign(a.x) : 0;
                var a2 = getHSpeed(touch.deltaPosition);
                var a2_sign = a2.x != 0 ? Mathf.Sign(a2.x) : 0;

                Debug.Log(string.Format("{0} => {1},{2} => {3}", a, a_sign, a2_sign, a2));

                var smoothing = 0.3f;
                _scrollingSpeed = a * smoothing + a2 * (1 - smoothing);
                var mag = _scrollingSpeed.magnitude;
                var maxSpeed = 0.2f;
                if (mag > maxSpeed) {
                    _scrollingSpeed *= maxSpeed / mag;
                }
            }
        }
    }

    public override void HandleSingleTouchEnded(FTouch touch)
    {
        base.HandleSingleTouchEnded(touch);
        OnWillReachMagnet();
    }

    #region singletouchable
    public override void HandleSingleTouchCanceled(FTouch touch)
    {
        base.HandleSingleTouchCanceled(touch);
        OnWillReachMagnet();
    }
    #endregion

    private void OnWillReachMagnet()
    {
        SetClosestMagnet();
        if (SignalWillReachMagnet != null)
        {
            SignalWillReachMagnet(this, _closestMagnetIdx);
        }

    }
    /// <summary>
    /// Puts a delta's full length on x with the sign of x: (3,-4) gives (-5,0).
    /// </summary>
    Vector2 getHSpeed(Vector2 delta)
    {
        return new Vector2(delta.magnitude * Mathf.Sign(delta.x), 0);
    }
}
