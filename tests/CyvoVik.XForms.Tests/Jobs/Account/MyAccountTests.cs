using System;
using System.Linq;
using System.Threading.Tasks;
using CyvoVik.XForms.Data;
using CyvoVik.XForms.Data.Interfaces.User.Model;
using CyvoVik.XForms.Controls;
using CyvoVik.XForms.Pages.UserProfile;
using CyvoVik.XForms.Popups;
using Xamarin.Forms;
using static CyvoVik.XForms.Tests.Users;
using Xunit;
using static CyvoVik.XForms.Tests.Jobs.Account.Screens;

namespace CyvoVik.XForms.Tests.Jobs.Account
{
    /// <summary>My account data (menu "Mis datos"): seeing it, editing it, changing the password.</summary>
    [Collection("App")]
    public class MyAccountTests
    {
        const string PERSONAL = "Datos personales", PASSWORD_TAB = "Cambiar contraseña";
        readonly AppHost app;
        readonly Ui ui;

        public MyAccountTests(AppHost app)
        {
            this.app = app;
            ui = new Ui(app);
        }

        /// <summary>
        /// The menu item is found on the main thread and tapped; the method returns once
        /// UserContainerPage is the page on screen.
        /// </summary>
        UserContainerPage OpenMyData()
        {
            ui.Tap(ui.OnMain(() => Menu().FindByName<View>("userInfoMenu")));
            return ui.WaitForPage<UserContainerPage>();
        }

        void ShowTab(UserContainerPage page, string tab)
        {
            // The tab is picked by its SegmentedCell.TabId. Single fails the test if no cell, or
            // more than one, has that id.
            ui.Tap(ui.OnMain(() => Ui.All(page).OfType<SegmentedCell>().Single(c => c.TabId == tab)));
        }

        /// <summary>The text box under a field's label on the tab that shows.</summary>
        Entry Field(UserContainerPage page, string label) => ui.OnMain(() =>
        {
            // A labelled field is a StackLayout with exactly two children whose first is a Label
            // with that text. If none matches, the lookup falls back to the one Entry whose
            // Placeholder equals the label.
            var fields = Ui.All(page).OfType<StackLayout>().Where(s => s.Children.Count == 2 && s.Children[0] is Label l && l.Text == label);
            return fields.Any() ? Ui.All(fields.Single()).OfType<Entry>().Single()
                : Ui.All(page).OfType<Entry>().Single(e => e.Placeholder == label);
        });

        void Save(UserContainerPage page, string button) =>
            ui.Tap(ui.OnMain(() => Ui.All(page).OfType<Button>().Single(b => b.Text == button)));

        async Task<(string Email, string Password)> NewUser()
        {
            // A GUID in "N" format gives a new address on every run, so registering never meets an
            // account left by an earlier test.
            var user = ($"cuenta-{Guid.NewGuid():N}@example.com", "Cuenta1234");
            await Services.RegisterService.SignInAsync(new RegisterModel { Nombre = "Rosa", Apellido = "Vidal", Email = user.Item1, Password = user.Item2 });
            return user;
        }

        [Fact]
        public async Task MyDataShowsTheAccountGroupsWithMyValues()
        {
            await app.StartOver(ANA, ANA_PASSWORD);

            var page = OpenMyData();

            // The container's pages, mapped to their tab ids in order, must be exactly the
            // personal data tab and then the password tab.
            Assert.Equal(new[] { PERSONAL, PASSWORD_TAB }, ui.OnMain(() => page.BindingContext.Pages.Select(page.GetTabId).ToArray()));
            Assert.Equal("García Pérez", Field(page, "Apellidos").Text);
            Assert.Equal("600111222", Field(page, "Teléfono").Text);
        }

        [Fact]
        public async Task EditedDataAndANewPasswordAreSaved()
        {
            // The phone and password change on a new account, so ANA keeps the values that the
            // first test expects.
            var user = await NewUser();
            await app.StartOver(user.Email, user.Password);
            var page = OpenMyData();

            ui.Type(Field(page, "Teléfono"), "611222333");
            ui.Type(Field(page, "NIF"), "12345678Z");
            Save(page, "Guardar cambios");
            var saved = ui.WaitForPopup<OkDialog>();
            Assert.Equal("Datos guardados", saved.FindByName<Label>("Message").Text);
            ui.Tap(saved.FindByName<Button>("OkButton"));

            ShowTab(page, PASSWORD_TAB);
            // A wrong current password comes first and must be refused. The correct one is then
            // retyped, while the new password field keeps "Cambiada987".
            ui.Type(Field(page, "Contraseña actual"), "Otra12345");
            ui.Type(Field(page, "Nueva contraseña"), "Cambiada987");
            Save(page, PASSWORD_TAB);
            var refused = ui.WaitForPopup<OkDialog>();
            Assert.Equal("La contraseña actual no es correcta", refused.FindByName<Label>("Message").Text);
            ui.Tap(refused.FindByName<Button>("OkButton"));
            ui.Type(Field(page, "Contraseña actual"), user.Password);
            Save(page, PASSWORD_TAB);
            ui.Tap(ui.WaitForPopup<OkDialog>().FindByName<Button>("OkButton"));

            // The server is read only after every popup has closed, which is after the last save
            // has been answered.
            ui.WaitUntil(() => !XForms.Droid.Popups.PopupHost.Shown.Any(), "a popup stayed open");
            // All groups' values are flattened into one list; the phone is the value whose Code is
            // TEL.
            var data = (await Services.UserService.GetUserData()).Datos_Usuario.Agrupacion.SelectMany(g => g.Valores.ParsedData).ToList();
            Assert.Equal("611222333", data.Single(v => v.Code == "TEL").Valor);
            await Services.UserService.LoginAsync(user.Email, "Cambiada987");
        }

        [Theory]
        [InlineData(PERSONAL, "Nombre", "", "Required_Field", "Nombre")]
        [InlineData(PERSONAL, "Nombre", "Al", "Wrong_field", "Nombre")]
        [InlineData(PERSONAL, "Correo electrónico", "ana.garcia@", "Wrong_field", "Email")]
        [InlineData(PERSONAL, "Teléfono", "600", "Wrong_field", "Telefono")]
        [InlineData(PERSONAL, "NIF", "", "Required_Field", "NIF")]
        [InlineData(PASSWORD_TAB, "Nueva contraseña", "solo-letras", "Wrong_field", "Password")]
        public async Task ABadFieldShowsItsMessage(string tab, string label, string value, string message, string field)
        {
            await app.StartOver(ANA, ANA_PASSWORD);
            var page = OpenMyData();
            ShowTab(page, tab);

            ui.Type(Field(page, label), value);
            // On the password tab the save button carries the same text as the tab.
            Save(page, tab == PERSONAL ? "Guardar cambios" : PASSWORD_TAB);

            var error = ui.WaitForPopup<OkDialog>();
            // The expected text is the message resource with the field's resource name formatted
            // into it, as string.Format fills its placeholder.
            Assert.Equal(string.Format(Text(message), Text(field)), error.FindByName<Label>("Message").Text);
        }
    }
}
