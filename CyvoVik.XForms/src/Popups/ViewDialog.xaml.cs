using Xamarin.Forms;
using Xamarin.Forms.Xaml;

using CyvoVik.XForms.Data.Interfaces.Localization;
using CyvoVik.XForms.Controls.InfoBlocks;

namespace CyvoVik.XForms.Popups
{
    public partial class ViewDialog : xf.popups.PopupBase
    {
        View view { get; set; }
        string messageKey { get; set; }
        string buttonKey { get; set; }
        public string titleKey { get; set; }
        /// <summary>
        /// Dialogo generico, se puede usar para enviar cualquier vista.
        /// </summary>
        /// <param name="view">Vista en el campo de mensaje.</param>
        /// <param name="messageKey">Mensaje encima de la vista.</param>
        public ViewDialog(View view, string messageKey)
        {
            InitializeComponent();
            this.view = view;
            if (view is IconFinancialControl)
            {
                // Only this constructor zeroes padding; the titled constructor sizes an
                // IconFinancialControl the same way but keeps its padding.
                AdjustPadding(new Thickness(0));
                view.HorizontalOptions = LayoutOptions.CenterAndExpand;
                // Icon blocks get a fixed 250 by 80 box, so their size does not follow the
                // content.
                view.WidthRequest = 250;
                view.HeightRequest = 80;

            }
            this.messageKey = messageKey;
            // This is a localization key, not display text; Builder passes it through TryTranslate
            // like the other keys.
            buttonKey = "Cerrar";
            Builder();
        }

        /// <summary>
        /// Dialogo generico que puede llevar un titulo.
        /// </summary>
        /// <param name="view">Vista en el campo de mensaje.</param>
        /// <param name="messageKey">Mensaje encima de la vista.</param>
        /// <param name="titleKey">Titulo de la barra superior.</param>
        public ViewDialog(View view, string messageKey, string titleKey)
        {
            InitializeComponent();
            if (view is IconFinancialControl)
            {
                view.HorizontalOptions = LayoutOptions.CenterAndExpand;
                view.WidthRequest = 250;
                view.HeightRequest = 80;
            }
            this.view = view;
            this.titleKey = titleKey;
            this.messageKey = messageKey;
            buttonKey = "Cerrar";
            Builder();
        }

        /// <summary>
        /// Runs once per constructor, after InitializeComponent, because it writes to the named
        /// XAML elements that only exist afterwards.
        /// </summary>
        private void Builder()
        {
            var localizationService = DependencyService.Get<ILocalizationService>(DependencyFetchTarget.GlobalInstance);
            // Set title text
            if (string.IsNullOrEmpty(titleKey))
                Title.Text = "";
            else
                Title.Text = localizationService.TryTranslate(titleKey);
            // Checks if Title is empty
            if (string.IsNullOrEmpty(Title.Text)) PopupTitleBar.IsVisible = false;
            // Sets message text
            if (string.IsNullOrEmpty(messageKey))
                Message.IsVisible = false;
            else
                Message.Text = localizationService.TryTranslate(messageKey);
            // Sets the View
            ViewContainer.Content = view;
            // Sets button text
            CloseButton.Text = localizationService.TryTranslate(buttonKey);
            // Sets the on click function
            CloseButton.Clicked += (s, e) => { Close(); };
        }

        /// <summary>
        /// Ajustar el padding a éstas submisma funcion pero en <see cref="IconFinancialControl"/>
        /// </summary>
        /// <param name="padding"></param>
        void AdjustPadding(Thickness padding)
        {
            if (view is Grid)
            {
                ((Grid)view).Padding = padding;
            }
            else if (view is ContentView)
            {
                ((ContentView)view).Padding = padding;
            }
            else if (view is StackLayout)
            {
                ((StackLayout)view).Padding = padding;
            }
            // Not an else branch: an IconFinancialControl that is also a Grid, ContentView or
            // StackLayout gets its outer padding and its inner text stack padding set.
            if (view is IconFinancialControl)
            {
                ((IconFinancialControl)view).textMultilineStack.Padding = padding;
            }
        }
    }
}
