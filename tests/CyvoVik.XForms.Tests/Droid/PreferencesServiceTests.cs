/*
 * Checks that PreferencesService keeps a SessionDataModel beyond the instance that wrote it. Each
 * test writes with one new instance and reads with another, so a pass means the value lives in
 * storage shared by all instances, not in one object's fields.
 */
using System;
using CyvoVik.XForms.Data.Interfaces.User.Model;
using CyvoVik.XForms.Droid.Platform;
using Xunit;

namespace CyvoVik.XForms.Tests.Droid
{
    /// <summary>CyvoVik.XForms.Droid's PreferencesService keeps the session where a later start of the app finds it.</summary>
    [Collection("App")]
    public class PreferencesServiceTests
    {

        [Fact]
        public void ASavedSessionIsReadBackByANewInstance()
        {
            // A fresh Guid suffix gives each run its own key, so a value left by an earlier run or
            // by the other test cannot make ContainsKey or GetKey pass by chance.
            string key = "Login.preferences." + Guid.NewGuid();
            new PreferencesService().SetKey(key, new SessionDataModel { ID_SESS = "S-1", RECONEC = "R-1", EMAIL = "ana.garcia@example.com" });

            var read = new PreferencesService();

            Assert.True(read.ContainsKey(key));
            var session = read.GetKey<SessionDataModel>(key);
            Assert.Equal(("S-1", "R-1", "ana.garcia@example.com"), (session.ID_SESS, session.RECONEC, session.EMAIL));
        }

        [Fact]
        public void AClearedSessionIsReadBackAsNone()
        {
            string key = "Login.preferences." + Guid.NewGuid();
            new PreferencesService().SetKey(key, new SessionDataModel { ID_SESS = "S-1" });
            // Writing null over the stored session is how it is cleared; the read must then give
            // null, not the earlier "S-1" session.
            new PreferencesService().SetKey(key, null);

            Assert.Null(new PreferencesService().GetKey<SessionDataModel>(key));
        }
    }
}
