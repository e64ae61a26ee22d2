namespace CyvoVik.XForms.Tests
{
    /// <summary>Users of the API replacement's data file (stubs/ApiServer/apiserver-data.json).</summary>
    public static class Users
    {
        public const string ANA = "ana.garcia@example.com", ANA_PASSWORD = "Registrada123";
        public const string CARLOS = "carlos.ruiz@example.com", CARLOS_PASSWORD = "Cliente123";
    }
}
