/*
 * Rolls one digit slot forward through a list of images, one image at a time with wrap-around,
 * until a target index is shown. SetIndex sets the target and primes the first step. Each
 * RenderFrame call then moves the outgoing image down and the incoming one in from above by a
 * fixed step. The roll therefore advances only as often as the owner renders.
 */
using System.Collections.Generic;
using System.Windows;
using System.Windows.Media;

namespace JALRIVIO.JpegMini.UI.Controls.RollingCounter
{
    class Animator
    {
        private readonly List<ImageSource> _values;
        private int _currentIndex;
        private int _nextIndex;
        private int _requiredIndex;
        private Rect _viewPort;
        private Point _currentIndexLocation;
        private Point _nextIndexLocation;
        private readonly int _animationStep;

        /// <summary>
        /// The list is held by reference, not copied. animationStep is the pixel drop per rendered
        /// frame, and the viewport's height is the distance each image travels.
        /// </summary>
        public Animator(List<ImageSource> values, Rect viewPort, int animationStep)
        {
            _values = values;
            _viewPort = viewPort;
            _animationStep = animationStep;
        }

        public bool IsAnimating { get; private set; }

        public void RenderFrame(DrawingContext drawingContext)
        {
            if (IsAnimating)
            {
                _currentIndexLocation.Y += _animationStep;
                drawingContext.DrawImage(_values[_currentIndex], new Rect(_currentIndexLocation, _viewPort.Size));

                _nextIndexLocation.Y += _animationStep;
                // Clamping makes the exact comparison below succeed: with height 40 and step 10
                // the incoming image goes -30, -20, -10, 0, which is four frames; with step 15 it
                // goes -25, -10, then 5 clamped to 0.
                if (_nextIndexLocation.Y > _viewPort.Y)
                    _nextIndexLocation.Y = _viewPort.Y;

                drawingContext.DrawImage(_values[_nextIndex], new Rect(_nextIndexLocation, _viewPort.Size));

                if (_nextIndexLocation.Y == _viewPort.Y)
                {
                    _currentIndex = _nextIndex;
                    if (_currentIndex == _requiredIndex)
                    {
                        IsAnimating = false;
                    }
                    else
                    {
                        // The target has not been reached, so the next step starts; for example,
                        // going from 8 to target 1 passes through 9 and 0, three steps in all.
                        _nextIndex = GetNextIndex(_currentIndex);
                        ResetLocations();
                    }
                }
            }
            else
            {
                // An empty list draws nothing; otherwise the resting image fills the viewport.
                if (_values.Count > 0)
                    drawingContext.DrawImage(_values[_currentIndex], _viewPort);
            }
        }

        /// <summary>
        /// Expects an index within the image list; a call during a roll changes the target and the
        /// current roll carries on to it, or stops on the outgoing image when that is the target.
        /// </summary>
        public void SetIndex(int index)
        {
            if (_currentIndex == index)
            {
                _requiredIndex = index;
                IsAnimating = false;
                return;
            }

            _requiredIndex = index;
            // The step starts again from the top of the viewport, even if a roll was already under
            // way.
            _nextIndex = GetNextIndex(_currentIndex);
            ResetLocations();

            IsAnimating = true;
        }

        private void ResetLocations()
        {
            _currentIndexLocation = _viewPort.Location;
            _nextIndexLocation = new Point(_viewPort.Location.X, _viewPort.Location.Y - _viewPort.Height);
        }

        private int GetNextIndex(int index)
        {
            // Wraps the last index back to 0, so rolls only ever go forward; an empty list also
            // gives 0.
            if (index < _values.Count - 1)
                return ++index;
            return 0;
        }
    }
}
