/*
 * A content page base that exposes a typed BindingContext and tracks one cancellation source for
 * each outstanding request. Callers get a token from AcquireCancellationTokenForRequest and drop
 * it with DismissCancellationTokenForRequest when done. A back press, or being popped, cancels and
 * clears every token still held. All access to the shared dictionary is serialised by locking on
 * the page instance.
 */
namespace CyvoVik.XForms
{
    using System.Collections.Generic;
    using System.Threading;

    using Pages.Base;

    using ViewModels.Base;

    using Xamarin.Forms;
    using System.Linq.Expressions;
    using Utils;

    public abstract class ModelBoundContentPage<TViewModel> : ContentPage, INavigationEventReceiver
        where TViewModel : BaseViewModel
    {
        /// <summary>
        /// Maps each handed-out token to its source, so the token can later be cancelled or its
        /// state looked up.
        /// </summary>
        private Dictionary<CancellationToken, CancellationTokenSource> mCancellationTokenSources;

        protected ModelBoundContentPage()
        {
            mCancellationTokenSources = new Dictionary<CancellationToken, CancellationTokenSource>();
        }

        /// <summary>
        /// Null when the binding context is not a TViewModel.
        /// </summary>
        protected TViewModel ViewModel => base.BindingContext as TViewModel;

        /// <summary>
        /// Hides the base property. The setter raises PropertyChanged under this property's own
        /// name, taken from the expression.
        /// </summary>
        public new TViewModel BindingContext
        {
            get
            {
                return base.BindingContext as TViewModel;
            }

            set
            {
                base.BindingContext = value;
                OnPropertyChanged(ObjectExtensions.GetPropertyName(() => BindingContext));
            }
        }

        public CancellationToken AcquireCancellationTokenForRequest()
        {
            lock (this)
            {
                CancellationTokenSource source = new CancellationTokenSource();
                mCancellationTokenSources.Add(source.Token, source);
                return source.Token;
            }
        }

        /// <summary>
        /// Returns true when at least one token was pending. Afterwards the dictionary is empty.
        /// </summary>
        protected bool CancelTokensForRequests()
        {
            lock (this)
            {
                bool hadSomethingToCancel = mCancellationTokenSources.Count > 0;
                foreach (KeyValuePair<CancellationToken, CancellationTokenSource> entry in mCancellationTokenSources)
                {
                    entry.Value.Cancel();
                }
                mCancellationTokenSources.Clear();
                return hadSomethingToCancel;
            }
        }

        /// <summary>
        /// Removing a token does not cancel its source. Unknown tokens are ignored.
        /// </summary>
        public void DismissCancellationTokenForRequest(CancellationToken token)
        {
            lock (this)
            {
                if (mCancellationTokenSources.ContainsKey(token))
                {
                    mCancellationTokenSources.Remove(token);
                }
            }
        }

        public virtual void OnNavigateIn(NavigationSource source)
        {
        }

        public virtual void OnNavigateOut(NavigationSource source, INavigationEventReceiver target = null)
        {
            // Only a pop cancels requests, so pushing another page on top leaves them running.
            if (source == NavigationSource.Pop)
                CancelTokensForRequests();
        }
        protected override bool OnBackButtonPressed()
        {
            bool cancelled = CancelTokensForRequests();

            // When requests were pending, the first back press only cancels them and is consumed.
            // A later press navigates normally.
            if (cancelled)
            {
                return true;
            }

            return base.OnBackButtonPressed();
        }

        protected bool IsRequestCancellationTokenCancelled(CancellationToken token)
        {
            lock (this)
            {
                if (mCancellationTokenSources.ContainsKey(token))
                {
                    return mCancellationTokenSources[token].IsCancellationRequested;
                }
                // A token that is not tracked counts as cancelled: one that was dismissed, cleared
                // by a cancel, or never issued here.
                return true;
            }
        }
    }
}
