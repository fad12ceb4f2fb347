/*
 * Vertical scroller with magnets. Dragging moves the content by a doubled touch delta, scaled down
 * as the vertical drag nears the screen height. On release or cancel, SetClosestMagnet picks the
 * target, stepping one magnet on from the last reached one when SnapToNextMagnet is on and the
 * speed allows. SignalWillReachMagnet then fires with that index, and MagnetsMove eases the
 * content toward the target until it settles.
 */
using System;
using System.Linq;
using UnityEngine;
using ColorFlowGame.Model;

public class VScrollContainer : FScrollContainer
{
    private float _scrollStartTime;
    int _previousClosestMagnetIdx = -1;
    /// <summary>
    /// When false, SetClosestMagnet keeps the base's nearest magnet, with no stepping and no speed
    /// reset.
    /// </summary>
    public bool SnapToNextMagnet { get; set; }

    public event MagnetReachDelegate SignalWillReachMagnet;

    public VScrollContainer(float width, float height) : base(width, height)
    {
        SnapToNextMagnet = true;
        _magnetsStrength = 100;
        SignalMagnetReach += VScrollContainer_SignalMagnetReach;
        SignalWillReachMagnet += VScrollContainer_SignalWillReachMagnet;
    }

    void VScrollContainer_SignalMagnetReach(FScrollContainer scrollContainer, int magnetIdx)
    {
        _previousClosestMagnetIdx = magnetIdx;
        Debug.Log("_previousClosestMagnetIdx = " + _previousClosestMagnetIdx);
    }

    int prevMagnetIdx = -1;

    void VScrollContainer_SignalWillReachMagnet(FScrollContainer scrollContainer, int magnetIdx)
    {
        Debug.Log("VScrollContainer_SignalWillReachMagnet " + _previousClosestMagnetIdx + " -> " + magnetIdx);
        // Only records the announced index; no sound is played here.
        prevMagnetIdx = magnetIdx;
    }

    public override bool MoveContentTo(Vector2 v, float duration)
    {
        var result = base.MoveContentTo(v, duration);
        SetClosestMagnet();
        _previousClosestMagnetIdx = _closestMagnetIdx;
        if (prevMagnetIdx == -1) {
            prevMagnetIdx = _closestMagnetIdx;
        }
        return result;
    }

    protected override void SetClosestMagnet()
    {
        base.SetClosestMagnet();

        if (!SnapToNextMagnet) {
            return;
        }

        Debug.Log("Scrolling speed: " + _scrollingSpeed);

        // A short tap uses limit 0 and getVSpeed of the whole gesture, which puts its signed
        // vertical length in x: _totalScroll (3,-4) gives (-5,0) and steps back.
        var isShortTap = Time.time - _scrollStartTime < 0.2f;
        var speedLimit = isShortTap == true ? 0f : 1f;
        
        Vector2 scrollingSpeed = isShortTap == true ? getVSpeed(_totalScroll) : _scrollingSpeed;

        if (Math.Abs(scrollingSpeed.x) < 0.0001 && Math.Abs(scrollingSpeed.y) < 0.0001) {
            scrollingSpeed = _scrollingSpeed;
        }

        Debug.Log(string.Format("({0} => {1} isShortTap={2} speedLimit={3} scrollingSpeed={4}) totalScroll={5}",
        _previousClosestMagnetIdx, 
        _closestMagnetIdx, 
        isShortTap, 
        speedLimit, 
        scrollingSpeed, 
        getVSpeed(_totalScroll)));

        // The step is counted from the last reached magnet, and the bounds checks keep the index
        // within 0..Count-1.
        if (_previousClosestMagnetIdx >= 0 && _previousClosestMagnetIdx < _magnets.Count) {

            // An x speed above the limit moves to the next magnet.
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
                // Too slow to step: the speed is cleared and the base's nearest magnet stays the
                // target.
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
        // Each call moves the content 10% of the way to the target and cuts the speed by 10%. It
        // returns true while a step exceeds about 0.32 units (squared 0.1) and border clamping has
        // not stopped it.
        if (_magnets.Count > 0) {

            if (_closestMagnetIdx == -1) {
                SetClosestMagnet();
            }

            _scrollingSpeed *= 0.9f;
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
        // The delta is doubled before anything reads it, so drag distance and speed both use twice
        // the finger movement.
        touch.deltaPosition = 2 * touch.deltaPosition;
        _dragDistance += touch.deltaPosition.y;

        if (_isTouchDown) {
            // A gesture longer than 1 switches the manager to scrolling, cancelling its other
            // single-touch target and pausing its Update.
            if (!this._touchManager.isScrolling) {
                _totalScroll += touch.deltaPosition;
                if (_totalScroll.sqrMagnitude>1) {
                    _touchManager.isScrolling = true;
                }
            }

            Debug.Log(_dragDistance);

            if (Math.Abs(_dragDistance) > 0) {
                // The ratio falls linearly from 1 to 0 as the drag nears the screen height, and
                // the delta is scaled by its square. With height 640 and drag 320 the ratio is
                // 0.5, so the content moves delta*0.25. From a drag of 640 on, the content no
                // longer moves.
                var screenRatio = (Futile.screen.height - Math.Min(Futile.screen.height, Math.Abs(_dragDistance))) / Futile.screen.height;
                Debug.Log("Daa " + screenRatio);

                _scrollingSpeed = touch.deltaPosition * screenRatio * screenRatio;
                Move();

            } else {
                // Reached only when the summed vertical drag is exactly zero. The content moves by
                // the raw delta, then the speed becomes 30% of the old speed plus 70% of
                // getVSpeed, capped at length 0.2.
                var a = _scrollingSpeed;
                _scrollingSpeed = touch.deltaPosition;
                Move();

                var a_sign = a.y != 0 ? Mathf.Sign(a.y) : 0;
                var a2 = getVSpeed(touch.deltaPosition);
                var a2_sign = a2.y != 0 ? Mathf.Sign(a2.y) : 0;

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
        // Target selection and the will-reach signal follow the base handling of the end or
        // cancel.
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
    /// Puts a delta's full length on x with the sign of y: (3,-4) gives (-5,0).
    /// </summary>
    Vector2 getVSpeed(Vector2 delta)
    {
        return new Vector2(delta.magnitude * Mathf.Sign(delta.y), 0);
    }
}
