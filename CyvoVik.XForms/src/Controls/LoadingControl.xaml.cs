/*
 * A StackLayout that shows a loading message in its XAML-defined label. The message comes from a
 * bindable LoadingMessage property whose default is the localized Loading text. The constructor
 * copies the first value into the label, and OnPropertyChanged copies each later one.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using CyvoVik.XForms.Localization;
using System.Runtime.CompilerServices;

namespace CyvoVik.XForms.Controls
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class LoadingControl : StackLayout
    {

        public static readonly BindableProperty LoadingMessageProperty = BindableProperty.Create(propertyName: "LoadingMessage", 
                                                                                                returnType: typeof(string), 
                                                                                                declaringType: typeof(View), 
                                                                                                defaultValue: TextResources.Loading);


        public string LoadingMessage
        {
            get { return (string)GetValue(LoadingMessageProperty); }
            set { SetValue(LoadingMessageProperty, value); }       
        }


        public LoadingControl()
        {
            InitializeComponent();

            // InitializeComponent must run first so that loadingLabel exists. Without this copy
            // the label would stay empty until LoadingMessage is assigned, because the default
            // value raises no change notification.
            this.loadingLabel.Text = LoadingMessage;
        }

        protected override void OnPropertyChanged([CallerMemberName] string propertyName = null)
        {
            base.OnPropertyChanged(propertyName);

            // Changes to any other property, such as layout ones, pass through without touching
            // the label.
            if (propertyName.Equals(LoadingMessageProperty.PropertyName))
            {
                this.loadingLabel.Text = LoadingMessage;
            }
        }
    }
}
