/*
 * Shows images as a stack of four overlapping frames on a canvas and recycles the frames through a
 * queue. Each new photo goes into the frame at the front, which then moves to the back and is
 * drawn on top, while the frame left at the front fades out if it is fully visible. After each
 * photo or video start, z-order is renumbered to match queue order. While DisplayVideoProgress is
 * true, one frame is pulled to the top as the video frame, and later images, progress values and
 * time strings update that single frame instead of cycling the stack. The photo manager's start
 * and completion events, marshalled onto the UI thread, straighten the stack or fan it out with
 * small rotations.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Media.Animation;
using System.Windows.Media.Imaging;
using JALRIVIO.JpegMini.UI.Versions.Version4.Helpers;
using JALRIVIO.JpegMini.UI.Versions.Version4.Managers;
using JALRIVIO.JPEGMini.Common;
using JALRIVIO.JpegMini.Common;
using JALRIVIO.JpegMini.UI.Controls.Converters;

namespace JALRIVIO.JpegMini.UI.Controls.Previewer
{
    public sealed class ImagePresentor : Canvas
    {
        /// <summary>
        /// Loaded once and shared by every instance. It is the placeholder shown in the video frame
        /// until the first video image arrives, and its pixel size plus the border sets that
        /// frame's size.
        /// </summary>
        private static BitmapSource _emptyContent = new BitmapImage(new Uri("pack://application:,,,/JPEGmini Pro;component/Resources/BlankImage.png"));
        
        /// <summary>
        /// Changes to Image drive the display through OnImageChangedCallback. Setting the same
        /// instance again raises no change, so it is not shown twice.
        /// </summary>
        public static readonly DependencyProperty ImageProperty = DependencyProperty.Register("Image", typeof(BitmapSource),
                                                                                              typeof(ImagePresentor),

                                                                                              new PropertyMetadata(null, OnImageChangedCallback));
        /// <summary>
        /// Set only by the slide storyboard's Completed handler, to the content of the frame that
        /// just finished sliding in.
        /// </summary>
        public static readonly DependencyProperty LastRenderedImagedProperty = DependencyProperty.Register("LastRenderedImaged", typeof(UIElement),
                                                                                              typeof(ImagePresentor),
                                                                                              new PropertyMetadata(null));

        /// <summary>
        /// Progress values are forwarded to the video frame's view model. Values that arrive before
        /// any video frame exists are dropped.
        /// </summary>
        public static readonly DependencyProperty VideoProgressProperty = DependencyProperty.Register("VideoProgress", typeof(double),
                                                                                              typeof(ImagePresentor),
                                                                                              new PropertyMetadata(new PropertyChangedCallback(OnVideoProgressChangedCallback)));

        public static readonly DependencyProperty VideoProgressTimeProperty = DependencyProperty.Register("VideoProgressTime", typeof(string),
                                                                                                           typeof(ImagePresentor),
                                                                                                           new PropertyMetadata(new PropertyChangedCallback(OnVideoTimeProgressChangedCallback)));

        public System.Action StopVideoAction { get; set; }
        private static void OnVideoTimeProgressChangedCallback(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var presentor = (ImagePresentor)d;
            if (presentor._videoFrame == null)
            {
                return;
            }
            presentor._videoFrame.ItemFrameViewModel.ProgressTimeValue = e.NewValue.ToString();
        }

        private static void OnVideoProgressChangedCallback(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var presentor = (ImagePresentor)d;
            if (presentor._videoFrame == null)
            {
                return;
            }
            presentor._videoFrame.ItemFrameViewModel.ProgressValue = (double)e.NewValue;
            // Progress of exactly 0 or 100 clears IsVideo and anything else sets it. The
            // comparison is exact, so 99.999 still counts as video while 100 ends that state.
            if (presentor._videoFrame.ItemFrameViewModel.ProgressValue == 0 || presentor._videoFrame.ItemFrameViewModel.ProgressValue == 100)
            {
                presentor._videoFrame.ItemFrameViewModel.IsVideo = false;
            }
            else
            {
                presentor._videoFrame.ItemFrameViewModel.IsVideo = true;
            }

        }


        /// <summary>
        /// Only a change to true has an effect, which is to claim a frame for video. Setting it to
        /// false leaves _videoFrame in place, so later progress values still reach that frame while
        /// new images go back to the photo path.
        /// </summary>
        public static readonly DependencyProperty DisplayVideoProgressProperty = DependencyProperty.Register("DisplayVideoProgress", typeof(bool),
                                                                                              typeof(ImagePresentor),
                                                                                              new PropertyMetadata(new PropertyChangedCallback(OnVideoStateChangedCallback)));



        
        private static void OnVideoStateChangedCallback(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var presentor = (ImagePresentor)d;
            var video = (bool)e.NewValue;

            if (!video)
            {
                return;
            }
            // Moving the front frame to the back and renumbering z-indexes 0 to 3 in queue order
            // puts it on top, the same as a new photo would.
            presentor._videoFrame = presentor._frames.Dequeue();
            presentor._frames.Enqueue(presentor._videoFrame);

            int index = 0;
            foreach (ItemFrame frame in presentor._frames)
            {
                SetZIndex(frame, index);
                index++;
            }

            // The frame starts with the shared placeholder, sized like any image plus the border,
            // fades in and gets its stop button enabled.
            presentor._videoFrame.ItemFrameViewModel.IsVideo = true;
            presentor._videoFrame.ItemFrameViewModel.Content = _emptyContent;
            presentor._videoFrame.Width = _emptyContent.PixelWidth +presentor._borderSize;
            presentor._videoFrame.Height = _emptyContent.PixelHeight + presentor._borderSize;
            presentor._videoFrame.ItemFrameViewModel.LightAnimation.Begin();
            presentor._videoFrame.ItemFrameViewModel.StopButtonEnabled = true;
            // After the loop, index is 4, so the video frame ends one step above the highest
            // renumbered frame.
            SetZIndex(presentor._videoFrame, index);
        }
        
        public static readonly DependencyProperty BlankImageProperty = DependencyProperty.Register("BlankImage", typeof(BitmapSource),
                                                                                              typeof(ImagePresentor),
                                                                                              new PropertyMetadata(null, OnBlankImageChangedCallback));

        private static void OnBlankImageChangedCallback(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var presentor = (ImagePresentor)d;
            var value = (BitmapSource)e.NewValue;
            
            
            // Every frame gets the blank image at a fixed 625 by 425 size, ignoring the image's
            // pixel size and the border. Opacity is left alone, so hidden frames stay hidden.
            foreach (ItemFrame frame in presentor._frames)
            {
                frame.ItemFrameViewModel.Content = value;
                frame.Width = 625;
                frame.Height = 425;
            }
            
        }

        /// <summary>
        /// Queue order is stacking order: the front is the oldest frame and the back is the newest,
        /// drawn on top. Frames are only dequeued and at once re-enqueued, so the count stays at
        /// the four built in the constructor.
        /// </summary>
        private readonly Queue<ItemFrame> _frames = new Queue<ItemFrame>();
        /// <summary>
        /// Added to both pixel dimensions of an image to size its frame, so a 500 by 300 image gets
        /// a 530 by 330 frame.
        /// </summary>
        private double _borderSize = 30;
        /// <summary>
        /// Seconds for the vertical part of the slide animation set up by UpdateSlideParameters.
        /// </summary>
        private const double AnimationDuration = 0.3;
        private const double MinimalTimeBetweenAnimations = 0.1;
        /// <summary>
        /// Set to the current time each time an image is handled, whether photo or video.
        /// </summary>
        private DateTime _lastPreviewTime;
        /// <summary>
        /// The frame claimed for video by OnVideoStateChangedCallback. It is null until
        /// DisplayVideoProgress first becomes true.
        /// </summary>
        private ItemFrame _videoFrame;

        /// <summary>
        /// This changes the default frame rate of every Timeline in the process, not only this
        /// control's animations. Metadata can be overridden once per type, so it runs once for all
        /// instances (main window and mini mode).
        /// </summary>
        static ImagePresentor()
        {
            Timeline.DesiredFrameRateProperty.OverrideMetadata(
              typeof(Timeline),
              new FrameworkPropertyMetadata { DefaultValue = 60 }
            );
        }

        public ImagePresentor()
        {
            // In the designer the control stays an empty canvas: no frames are built and the photo
            // manager's events are not subscribed.
            if (DesignerProperties.GetIsInDesignMode(new DependencyObject()))
            {
                return;
            }

            // Frames are enqueued with z-indexes 3 down to 0, so the front of the queue starts on
            // top. The first photo renumbers them to match queue order.
            _frames.Enqueue(BuildFrame(0,3));
            _frames.Enqueue(BuildFrame(0,2));
            _frames.Enqueue(BuildFrame(0,1));
            _frames.Enqueue(BuildFrame(0,0));

            foreach (ItemFrame frame in _frames)
            {
                Children.Add(frame);
            }

            // Both handlers queue their work on the dispatcher, so these events may be raised from
            // any thread.
            MainManager.PhotoManager.ProcessingStarted += OnProcessingStarted;
            MainManager.PhotoManager.ProcessingCompleted += HandleComplete;

        }

        private void OnProcessingStarted()
        {
            // Straightens the stack for a new run: rotation goes back to zero about the top-left
            // corner, and each frame with content is re-centred.
            Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                {
                    foreach (ItemFrame frame in _frames)
                    {
                        frame.RenderTransformOrigin = new Point(0, 0);
                        frame.RenderTransform = new RotateTransform(0);
                        if (frame.ItemFrameViewModel.Content != null && frame.ItemFrameViewModel.Content.PixelWidth > 0)
                        {
                            // This is integer division, because PixelWidth is an int: a 301-pixel
                            // image gives (548 − 301) / 2 = 123, not 123.5. Images wider than 548
                            // get a negative margin.
                            double margin = (548 - frame.ItemFrameViewModel.Content.PixelWidth) / 2;
                            // Margin is assigned only when the left value differs, so an unchanged
                            // frame is not given a new Thickness.
                            if (frame.Margin.Left != margin)
                            {
                                frame.Margin = new Thickness(margin, 0, 0, 0);
                            }
                        }
                    }
                }));
            
        }

        private void HandleComplete(ProcessResult result)
        {
            Application.Current.Dispatcher.BeginInvoke(new Action(() =>
            {


                // Fans the stack out: frames in queue order are rotated about their centres by
                // about 1.41, 0, −1.41 and −2.82 degrees, so the oldest and newest tilt opposite
                // ways. Their centring margins are cleared.
                const double angle = 1.41033561271452119157;
                var angleToFrame = angle;
                foreach (var frame in _frames)
                {
                    frame.RenderTransformOrigin = new Point(0.5, 0.5);
                    frame.RenderTransform = new RotateTransform(angleToFrame);
                    angleToFrame -= angle;
                    frame.Margin = new Thickness(0,0,0,0);

                }
            }));
        }

        /// <summary>
        /// Instead of rotate the image, rotate the frame instead. This will show linear filter artifacts otherwise(overall image will not be sharp).
        /// </summary>
        private ItemFrame BuildFrame(double angle,int index)
        {
            var result = new ItemFrame()
            {
                HorizontalAlignment = HorizontalAlignment.Center,
                VerticalAlignment = VerticalAlignment.Center
            };
            if (angle != 0)
            {
                result.RenderTransformOrigin = new Point(0.5, 0.5);
                result.RenderTransform = new RotateTransform(angle);
            }
            
            // Each frame owns its own fade-out and fade-in storyboards, both targeting its
            // Opacity. Starting at opacity 0 keeps the frame invisible until its first
            // LightAnimation.
            result.ItemFrameViewModel.FadeoutAnimation = BuildFadeoutAnimation(result);
            result.ItemFrameViewModel.LightAnimation = BuildLightAnimation(result);
            result.Opacity = 0;
            // The frame's skip action routes to StopCurrentVideo, which calls StopVideoAction only
            // when one has been assigned.
            result.ItemFrameViewModel.SkipVideoAction = StopCurrentVideo;
            SetZIndex(result,index);
            return result;
            
        }

        public BitmapSource Image
        {
            get { return (BitmapSource)GetValue(ImageProperty); }
            set { SetValue(ImageProperty, value); }
        }

        
        
        public UIElement LastRenderedImaged
        {
            get { return (UIElement)GetValue(LastRenderedImagedProperty); }
            set { this.SetValue(LastRenderedImagedProperty, value); }
        }

        public double VideoProgress
        {
            get { return (double)GetValue(VideoProgressProperty); }
            set { SetValue(VideoProgressProperty, value); }
        }

        public string VideoProgressTime
        {
            get { return (string)GetValue(VideoProgressTimeProperty); }
            set { SetValue(VideoProgressTimeProperty, value); }
        }

        public bool DisplayVideoProgress
        {
            get { return (bool)GetValue(DisplayVideoProgressProperty); }
            set { SetValue(DisplayVideoProgressProperty, value); }
        }

        public BitmapSource BlankImage
        {
            get { return (BitmapSource)GetValue(BlankImageProperty); }
            set { SetValue(BlankImageProperty, value); }
        }

      
        
        
        private static void OnImageChangedCallback(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var presentor = (ImagePresentor)d;
            presentor.HandleImageChange((BitmapSource)e.NewValue);
        }

        private void HandleImageChange(BitmapSource imageSource)
        {
            // The branch is chosen from DisplayVideoProgress at the moment the image arrives, so
            // the flag must be set before video images are pushed.
            if (DisplayVideoProgress)
            {
                HandleVideoImage(imageSource);
            }
            else
            {
                LoggerService.Current.Debug($"Handle Image Change : photo ");
                HandleRegularPhoto(imageSource);
            }
        }

        /// <summary>
        /// Expects _videoFrame to be claimed already by OnVideoStateChangedCallback. No cycling or
        /// animation happens here; only that frame's content, size and margin change.
        /// </summary>
        private void HandleVideoImage(BitmapSource imageSource)
        {
            _lastPreviewTime = DateTime.Now;

            // Freezing makes the bitmap read-only and usable across threads. Freeze throws if the
            // bitmap cannot be frozen.
            imageSource.Freeze();
            double margin = (548 - imageSource.PixelWidth) / 2;
            if (_videoFrame.Margin.Left != margin)
            {
                _videoFrame.Margin = new Thickness(margin, 0, 0, 0);
            }
            _videoFrame.ItemFrameViewModel.Content = imageSource;
            _videoFrame.Width = imageSource.PixelWidth + _borderSize;
            _videoFrame.Height = imageSource.PixelHeight + _borderSize;

        }

        private void HandleRegularPhoto(BitmapSource imageSource)
        {
            _lastPreviewTime = DateTime.Now;

            imageSource.Freeze();
            // The front frame is the oldest, so it is the one reused for the new image.
            var frame = _frames.Dequeue();

            frame.ItemFrameViewModel.Content = imageSource;
            frame.Width = imageSource.PixelWidth + _borderSize;
            frame.Height = imageSource.PixelHeight + _borderSize;
            frame.ItemFrameViewModel.IsVideo = false;
            double margin = (548 - imageSource.PixelWidth) / 2;
            if (frame.Margin.Left != margin)
            {
                frame.Margin = new Thickness(margin, 0, 0, 0);
            }
            _frames.Enqueue(frame);

            // Renumbering gives the back of the queue, the new photo, z-index 3 and the front 0.
            int index = 0;
            foreach (ItemFrame itemFrame in _frames)
            {
                SetZIndex(itemFrame, index);
                index++;
            }

            frame.ItemFrameViewModel.LightAnimation.Begin();
            // The front frame now sits at the bottom and fades out only if its opacity is exactly
            // 1. Tracing four frames from opacity 0, the fourth photo is the first to fade one
            // out, which leaves three visible.
            var bottomFrame = _frames.Peek();
            if (bottomFrame.Opacity == 1)
            {
                bottomFrame.ItemFrameViewModel.FadeoutAnimation.Begin();

            }
            
        }

        /// <summary>
        /// Aims the slide: horizontally the frame stays centred with a zero-length step, and
        /// vertically it rises from the canvas's bottom edge to its centre over AnimationDuration.
        /// A 600 by 500 canvas and a 300 by 200 frame give Left 150 and Top moving from 500 to 150.
        /// Children 0 and 1 must be DoubleAnimations, in the order BuildSlideAnimation adds them.
        /// </summary>
        private void UpdateSlideParameters(ItemFrame frame)
        {
            double fromLeft = Width / 2 - frame.Width / 2;
            double fromTop = Height;

            double toLeft = fromLeft;
            double toTop = (Height / 2) - frame.Height / 2;

            var first = (DoubleAnimation)frame.ItemFrameViewModel.SlideAnimation.Children[0];
            first.From = fromLeft;
            first.To = toLeft;
            first.Duration = new Duration(TimeSpan.FromSeconds(0));

            var second = (DoubleAnimation)frame.ItemFrameViewModel.SlideAnimation.Children[1];
            second.From = fromTop;
            second.To = toTop;
            second.Duration = new Duration(TimeSpan.FromSeconds(AnimationDuration));
        }

        
        /// <summary>
        /// Holds three parallel animations on the frame's Canvas.Left, Canvas.Top and Opacity. The
        /// first two have no From, To or Duration until UpdateSlideParameters fills them in. On
        /// completion the storyboard publishes the frame's Content through LastRenderedImaged.
        /// </summary>
        private Storyboard BuildSlideAnimation(ItemFrame frame)
        {
            var storyboard = new Storyboard();

            var stepOne = new DoubleAnimation();
            Storyboard.SetTarget(stepOne, frame);
            Storyboard.SetTargetProperty(stepOne, new PropertyPath(LeftProperty));
            storyboard.Children.Add(stepOne);
            
            var stepTwo = new DoubleAnimation();
            Storyboard.SetTarget(stepTwo, frame);
            Storyboard.SetTargetProperty(stepTwo, new PropertyPath(TopProperty));
            storyboard.Children.Add(stepTwo);

            var stepThree = new DoubleAnimation(0, 1, new Duration(TimeSpan.FromMilliseconds(200)));
            Storyboard.SetTarget(stepThree, frame);
            Storyboard.SetTargetProperty(stepThree, new PropertyPath(OpacityProperty));
            storyboard.Children.Add(stepThree);

            storyboard.Completed += (source, args) =>
            {
                LastRenderedImaged = (UIElement)frame.Content;
            };

            return storyboard;
        }
        /// <summary>
        /// Takes the frame from opacity 1 to 0 over 200 ms. The default fill behaviour holds the
        /// end value, so the frame stays at 0 afterwards.
        /// </summary>
        private Storyboard BuildFadeoutAnimation(ItemFrame frame)
        {
            var animation = new DoubleAnimation(1,0,new Duration(TimeSpan.FromMilliseconds(200)));

            var result = new Storyboard();
            result.Children.Add(animation);

            Storyboard.SetTarget(animation, frame);
            Storyboard.SetTargetProperty(animation, new PropertyPath(OpacityProperty));
            return result;

        }
        /// <summary>
        /// The mirror of the fade-out, 0 to 1 over 200 ms. Because From is fixed at 0, a frame that
        /// is already visible drops to 0 and fades in again.
        /// </summary>
        private Storyboard BuildLightAnimation(ItemFrame frame)
        {
            var animation = new DoubleAnimation(0, 1, new Duration(TimeSpan.FromMilliseconds(200)));

            var result = new Storyboard();
            result.Children.Add(animation);

            Storyboard.SetTarget(animation, frame);
            Storyboard.SetTargetProperty(animation, new PropertyPath(OpacityProperty));
            return result;
        }

        private void StopCurrentVideo()
        {
            if (StopVideoAction == null)
            {
                return;
            }
            StopVideoAction();
        }
    }
}
