/*
 * Base for the app's view models: it raises PropertyChanging and PropertyChanged around each
 * effective property write, and wraps an optional Xamarin.Forms INavigation for page pushes and
 * pops. Derived classes write fields through SetProperty. SetProperty compares the old and new
 * values, runs optional callbacks and raises both events with the property's name.
 * RaisePropertyChanged announces computed properties that have no backing field. IsBusy, Title,
 * Subtitle and Icon are shared bindable properties built on the same path.
 */
using System;
using System.Collections.Generic;
using System.Linq.Expressions;
using System.Runtime.CompilerServices;
using System.Threading.Tasks;
using Xamarin.Forms;
using System.ComponentModel;


using static CyvoVik.XForms.Data.Services;
using CyvoVik.XForms.Utils;

namespace CyvoVik.XForms.ViewModels.Base
{
	public class BaseViewModel : INotifyPropertyChanged
	{
        /// <summary>
        /// May be null, as every derived view model shown passes null; the navigation methods below
        /// then return without doing anything.
        /// </summary>
        public INavigation Navigation { get; set; }
        /// <summary>
        /// Title and subtitle start as empty strings, while icon starts as null.
        /// </summary>
        private string title = string.Empty;
		private string subTitle = string.Empty;
		private bool isBusy;
        private string icon;
        
        public BaseViewModel(INavigation navigation = null)
        {
			Navigation = navigation;
		}

		/// <summary>
		/// Gets or sets a value indicating whether this <see cref="BaseViewModel"/> is initialized.
		/// </summary>
		/// <value><c>true</c> if is initialized; otherwise, <c>false</c>.</value>
		public bool IsInitialized { get; set; }

		#region Navigation Methods
		public async Task PushModalAsync(Page page)
		{
			if (Navigation != null)
				await Navigation.PushModalAsync(page);
		}

		public async Task PopModalAsync()
		{
			if (Navigation != null)
				await Navigation.PopModalAsync();
		}

		public async Task PushAsync(Page page)
		{
			if (Navigation != null)
				await Navigation.PushAsync(page);
		}

		public async Task PopAsync()
		{
			if (Navigation != null)
				await Navigation.PopAsync();
		}
		#endregion

        #region Properties

		/// <summary>
		/// Gets or sets a value indicating whether this instance is busy.
		/// </summary>
		/// <value><c>true</c> if is busy; otherwise, <c>false</c>.</value>
		public bool IsBusy
		{
			get
			{
				return isBusy; ;
			}
			set
			{
				SetProperty(ref isBusy, value);
			}
		}

		/// <summary>
		/// Gets or sets the title.
		/// </summary>
		/// <value>The title.</value>
		public string Title
		{
			get
			{
				return title;
			}
			set
			{
				SetProperty(ref title, value);
			}
		}

		/// <summary>
		/// Gets or sets the subtitle.
		/// </summary>
		/// <value>The subtitle.</value>
		public string Subtitle
		{
			get { return subTitle; }
			set
			{
				SetProperty(ref subTitle, value);
			}
		}

        public string Icon
        {
            get
            {
                return icon;
            }
            set
            {
                SetProperty(ref icon, value);
            }
        }
		#endregion

		/// <summary>
		/// The caller's member name fills propertyName, so the IsBusy setter raises events named
		/// "IsBusy". Passing a string selects the private overload below.
		/// </summary>
		protected void SetProperty<U>(
			ref U backingStore, U value,
			[CallerMemberName]string propertyName = null)
		{
			SetProperty(ref backingStore, value, propertyName, null, null);
		}

		/// <summary>
		/// Takes the name from a lambda such as () =&gt; Title through the GetPropertyName helper,
		/// and also accepts callbacks run around the write.
		/// </summary>
		protected void SetProperty<U, TProperty>(
			ref U backingStore, U value,
			Expression<Func<TProperty>> property,
			Action onChanged = null,
			Action<U> onChanging = null)
		{
			SetProperty(ref backingStore, value, property.GetPropertyName(), onChanged, onChanging);
		}

		/// <summary>
		/// Nothing happens when the default equality comparer finds the old and new values equal.
		/// Otherwise onChanging sees the new value while the field still holds the old one. Then
		/// PropertyChanging fires, the field is written, onChanged runs, and PropertyChanged fires
		/// last, so handlers of each event read the matching field state.
		/// </summary>
		private void SetProperty<U>(
			ref U backingStore, U value,
			string propertyName,
			Action onChanged = null,
			Action<U> onChanging = null)
		{
			if (EqualityComparer<U>.Default.Equals(backingStore, value))
				return;

			if (onChanging != null)
				onChanging(value);

			OnPropertyChanging(propertyName);

			backingStore = value;

			if (onChanged != null)
				onChanged();

			OnPropertyChanged(propertyName);
		}

		/// <summary>
		/// For properties computed from other state, which have no field to pass to SetProperty.
		/// </summary>
		protected void RaisePropertyChanged(string name)
		{
			OnPropertyChanged(name);
		}

		protected void RaisePropertyChanged<TProperty>(Expression<Func<TProperty>> property)
		{
			OnPropertyChanged(property.GetPropertyName());
		}

        #region INotifyPropertyChanging implementation
		
		public event Xamarin.Forms.PropertyChangingEventHandler PropertyChanging;

		/// <summary>
		/// Raises the property changing event.
		/// </summary>
		/// <param name="propertyName">Property name.</param>
		public void OnPropertyChanging(string propertyName)
		{
			if (PropertyChanging == null)
				return;

			this.PropertyChanging(this, new Xamarin.Forms.PropertyChangingEventArgs(propertyName));
		}

		#endregion

		#region INotifyPropertyChanged implementation

		public event PropertyChangedEventHandler PropertyChanged;

		/// <summary>
		/// Raises the property changed event.
		/// </summary>
		/// <param name="propertyName">Property name.</param>
		public void OnPropertyChanged(string propertyName)
		{
			if (PropertyChanged == null)
				return;

			this.PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
		}

		#endregion
	}
}
