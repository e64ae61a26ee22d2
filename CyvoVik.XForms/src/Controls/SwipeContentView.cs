/*
 * Gives swipe-to-reveal behaviour: the control template stacks an action view beneath a container
 * that holds the content and a transparent GestureFrame, and once parented hands those parts back
 * through SetTemplateParts, which wires the frame's tap, horizontal scroll and unfocus events.
 * Sliding narrows the container to uncover the action view on its right, by at most the action
 * view's width. When scrolling ends, the container snaps fully open or fully closed. Slide and
 * CompleteSlide, and ShowAction and HideAction when told to wait, try a shared one-slot semaphore
 * for 50 ms, drop the request if it stays busy, post the layout change to the main thread and
 * release the semaphore once it is posted, not when the animation ends.
 */
using System;
using Xamarin.Forms;

namespace CyvoVik.XForms.Controls
{
    public class SwipeContentView : ContentView
    {
        /// <summary>
        /// Shown through a TemplateBinding in the template's action ContentView.
        /// </summary>
        public static readonly BindableProperty ActionContentProperty = BindableProperty.Create("ActionContent", typeof(View), typeof(SwipeContentView));
        public View ActionContent
        {
            get { return (View)GetValue(ActionContentProperty); }
            set { SetValue(ActionContentProperty, value); }
        }
        public SwipeContentView()
        {
            mSemaphore = new System.Threading.SemaphoreSlim(1);
            // Applying the template creates SwipeContentViewTemplate, whose OnParentSet calls
            // SetTemplateParts; the m-prefixed view fields stay null until that happens.
            ControlTemplate = new ControlTemplate(typeof(SwipeContentViewTemplate));
        }
        protected override void OnBindingContextChanged()
        {
            base.OnBindingContextChanged();
        }
        private void SetTemplateParts(Layout itemContainer, GestureFrame gestureReceiver, View actionView)
        {
            mItemContainer = itemContainer;
            mGestureReceiver = gestureReceiver;
            mActionView = actionView;

            // Tap is raised with null event args; SwipeViewCell listens to it to select the row.
            mGestureReceiver.Tap += (s, e) => { Tap?.Invoke(this, null); };

            // The frame's scroll amount goes straight to Slide, where a positive value narrows the
            // container and a negative one widens it.
            mGestureReceiver.ScrollX += (s, e) => { Slide(e); };
            mGestureReceiver.ScrollXEnded += (s, e) => { CompleteSlide(); };

            // Losing the gesture closes any open action.
            mGestureReceiver.GestureUnfocused += (s, e) => { HideAction(); };

            // Tapping the revealed action view closes it first and then raises Action with the
            // current BindingContext as the parameter.
            TapGestureRecognizer tapGesture = new TapGestureRecognizer(new Action<Xamarin.Forms.View>(v =>
            {
                HideAction();
                Action?.Invoke(this, new ActionEventArgs(BindingContext));
            }))
            {
                NumberOfTapsRequired = 1
            };


            mActionView.GestureRecognizers.Add(tapGesture);
        }
        public event EventHandler Tap;
        public event EventHandler<ActionEventArgs> Action;
        public event EventHandler Swiped;
        public class ActionEventArgs : EventArgs
        {
            public ActionEventArgs(object parameter)
            {
                Parameter = parameter;
            }
            public object Parameter { get; private set; }
        }
        /// <summary>
        /// CompleteSlide passes false because it calls this from work already posted under the
        /// semaphore, so it does not compete for the slot again.
        /// </summary>
        private async void ShowAction(bool waitSemaphore = true)
        {
            Action actionShowAction = new Action(async () =>
            {
                var bounds = mItemContainer.Bounds;
                // Example: a 400-wide container and an 80-wide action view give a width of 320,
                // which uncovers the whole action view.
                bounds.Width = mItemContainerWidth - mActionView.Width;
                await mItemContainer.LayoutTo(bounds);
                mIsActionVisible = true;

                Swiped?.Invoke(this, null);
            });

            // When waiting is requested and the slot is not free within 50 ms, the request is
            // silently dropped.
            if (waitSemaphore)
            {
                //wait to enter in Semaphore for X ms
                if (await mSemaphore.WaitAsync(50))
                {
                    try
                    {
                        //Show the action in MainThread
                        Device.BeginInvokeOnMainThread(actionShowAction);
                    }
                    finally
                    {
                        //Release the semaphore
                        mSemaphore.Release();
                    }
                }
            }
            else
            {
                Device.BeginInvokeOnMainThread(actionShowAction);
            }
        }
        private async void HideAction(bool waitSemaphore = true)
        {
            Action actionHideAction = new Action(async () =>
            {
                var bounds = mItemContainer.Bounds;
                // Restoring the width recorded by LayoutChildren covers the action view again.
                bounds.Width = mItemContainerWidth;
                await mItemContainer.LayoutTo(bounds);
                mIsActionVisible = false;
            });

            if (waitSemaphore)
            {
                //wait to enter in Semaphore for X ms
                if (await mSemaphore.WaitAsync(50))
                {
                    try
                    {
                        //Hide the action in MainThread
                        Device.BeginInvokeOnMainThread(actionHideAction);
                    }
                    finally
                    {
                        //Release the semaphore
                        mSemaphore.Release();
                    }
                }
            }
            else
            {
                //Hide the action in MainThread
                Device.BeginInvokeOnMainThread(actionHideAction);
            }
        }
        
        /// <summary>
        /// Example with container width 400 and action width 80: at bounds width 350, distance 100
        /// gives Max(250, 320) = 320; at 330, distance -60 gives Min(390, 400) = 390. A distance of
        /// 0 changes nothing.
        /// </summary>
        private async void Slide(float distance)
        {
            if (await mSemaphore.WaitAsync(50))
            {
                try
                {
                    Device.BeginInvokeOnMainThread(async () =>
                    {
                        var bounds = mItemContainer.Bounds;

                        if (distance > 0)
                        {
                            bounds.Width = Math.Max(bounds.Width - distance, mItemContainerWidth - mActionView.Width);
                            // A 1 ms layout makes the container follow the finger instead of
                            // animating.
                            await mItemContainer.LayoutTo(bounds, 1);
                        }
                        else if (distance < 0)
                        {
                            bounds.Width = Math.Min(bounds.Width + (distance * -1), mItemContainerWidth);
                            await mItemContainer.LayoutTo(bounds, 1);
                        }
                    });
                }
                finally
                {
                    //Release the access
                    mSemaphore.Release();
                }
            }
        }
        private async void CompleteSlide()
        {
            if (await mSemaphore.WaitAsync(50))
            {
                try
                {
                    Device.BeginInvokeOnMainThread(async () =>
                    {
                        var bounds = mItemContainer.Bounds;

                        // Snaps by the fraction of the action view uncovered. Example: width 400,
                        // bounds 360, action 80 gives 40/80 = 0.5, which opens; bounds 370 gives
                        // 30/80 = 0.375, which closes.
                        if (((mItemContainerWidth - bounds.Width) / mActionView.Width) < 0.5)
                        {
                            HideAction(false);
                        }
                        else
                        {
                            ShowAction(false);
                        }
                    });
                }
                finally
                {
                    //Release the access
                    mSemaphore.Release();
                }
            }
        }
        /// <summary>
        /// Records the full width used by ShowAction, HideAction, Slide and CompleteSlide; it is 0
        /// until the first layout pass.
        /// </summary>
        protected override void LayoutChildren(double x, double y, double width, double height)
        {
            base.LayoutChildren(x, y, width, height);
            mItemContainerWidth = width;
        }

        //PRIVATE FIELDS ==========================================================================================================
        System.Threading.SemaphoreSlim mSemaphore;

        double mItemContainerWidth;
        bool mIsActionVisible;
        View mActionView;
        Layout mItemContainer;
        GestureFrame mGestureReceiver;

        //SwipeContentViewTemplate ================================================================================================
        private class SwipeContentViewTemplate : Grid
        {
            //PRIVATE FIELDS ==========================================================================================================
            bool mIsActionVisible;
            ContentView mActionView;
            Grid mItemContainer;
            ContentPresenter mPresenter;
            GestureFrame mGestureReceiver;

            public SwipeContentViewTemplate()
            {
                // Clipping hides the content that the narrowed container would otherwise leave
                // outside its bounds.
                IsClippedToBounds = true;

                //Action View
                mActionView = new ContentView() { HorizontalOptions = LayoutOptions.EndAndExpand };
                // The TemplateBinding path starts at the templated SwipeContentView, so the action
                // content gets that control's parent's BindingContext.
                mActionView.SetBinding(BindingContextProperty, new TemplateBinding("Parent.BindingContext"));
                mActionView.SetBinding(ContentView.ContentProperty, new TemplateBinding("ActionContent", BindingMode.Default));

                // Added before the container, so it sits underneath and shows only where the
                // container has shrunk.
                Children.Add(mActionView);

                //Item Container
                mItemContainer = new Grid();

                //Presenter 
                mPresenter = new ContentPresenter();
                mItemContainer.Children.Add(mPresenter);

                //Gesture Receiver
                mGestureReceiver = new GestureFrame() { BackgroundColor = Color.Transparent };
                // Added after the presenter so the transparent frame lies on top and receives the
                // touches.
                mItemContainer.Children.Add(mGestureReceiver);

                Children.Add(mItemContainer);
            }

            protected override void OnParentSet()
            {
                base.OnParentSet();

                // Hands over the parts only when the template is hosted by a SwipeContentView.
                if (Parent is SwipeContentView)
                    (Parent as SwipeContentView).SetTemplateParts(mItemContainer, mGestureReceiver, mActionView);
            }
        }
    }
}
