// Stand-in for the web API server's storage: the data file (apiserver-data.json: provinces,
// countries, sectors, ranges, partners, users, companies, officers and their positions) and the
// state the server keeps in memory while it runs: sessions, bookmarks, watch lists, payments,
// micro-databases, generated files and the mails it "sends".
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Security.Cryptography;
using System.Text;
using CyvoVik.XForms.Data.Interfaces.Browser.LocationBrowse.Model;
using CyvoVik.XForms.Data.Interfaces.Countries.Model;
using CyvoVik.XForms.Data.Interfaces.Provinces.Model;
using CyvoVik.XForms.Data.Interfaces.Surveillance;
using Newtonsoft.Json;

namespace ApiServer
{
    public class DataFile
    {
        public List<Province> Provincias = new List<Province>();
        public List<Country> Paises = new List<Country>();
        public List<FilterItem> Sectores = new List<FilterItem>();
        public List<RangeRec> RangosVentas = new List<RangeRec>();
        public List<RangeRec> RangosEmpleados = new List<RangeRec>();
        public List<VersionRec> Versiones = new List<VersionRec>();
        public List<PartnerRec> Partners = new List<PartnerRec>();
        public List<UserRec> Usuarios = new List<UserRec>();
        public List<CompanyRec> Empresas = new List<CompanyRec>();
        public List<PositionRec> Cargos = new List<PositionRec>();
    }

    public class RangeRec { public string Literal, Valor; public long Min; public long? Max; }

    public class VersionRec { public string Plataforma, Actual, Minima; }

    public class PartnerRec { public string Cod_Partner, Desc_Partner, Color; public List<string> Empresas = new List<string>(); }

    public class SocialRec { public int Tipo; public string Token; }

    public class UserRec
    {
        public string Login, Password, Nombre, Apellidos, Email, Telefono, NIF, Empresa, Direccion, Localidad, Provincia, CP, Pais;
        /// <summary>TIPO_USUARIO: "2" registered, "0" customer.</summary>
        public string Tipo = "2";
        public string NotificaPush = "0";
        public string Partner;
        public bool CambiarPassword;
        public List<SocialRec> Social = new List<SocialRec>();
        /// <summary>Bookmarked NIFs with their ids, in the order added.</summary>
        [JsonIgnore] public List<KeyValuePair<string, string>> Favoritos = new List<KeyValuePair<string, string>>();
        /// <summary>Watch lists by type (1 companies by NIF, 2 officers by name), ids with keys.</summary>
        [JsonIgnore] public Dictionary<int, List<KeyValuePair<string, string>>> Vigilancia = new Dictionary<int, List<KeyValuePair<string, string>>>
        {
            [(int)SurveillanceTypeEnum.Company] = new List<KeyValuePair<string, string>>(),
            [(int)SurveillanceTypeEnum.Administrator] = new List<KeyValuePair<string, string>>()
        };
        public bool IsKnown => Tipo == "0" || Tipo == "2";
    }

    public class YearRec { public int Anio; public long Ventas, Resultado; }

    public class CompanyRec
    {
        public string NIF, Nombre, Forma, Provincia, Localidad, CP, Direccion, Cnae, Actividad, Constitucion, Telefono, Email, Web, DenominacionAnterior;
        public double Latitud, Longitud;
        public long Ventas, Capital;
        public int Empleados;
        public List<YearRec> Ejercicios = new List<YearRec>();
        public bool Autonomo => Forma == "AUTONOMO";
    }

    public class PositionRec
    {
        public string Nombre, NIF, Cargo, Desde, Hasta;
        public bool Vigente => string.IsNullOrEmpty(Hasta);
    }

    public class Session { public string Id, Reconec; public UserRec User; public DateTime LastSeen; }

    /// <summary>Payment states as sgc/verificacionpago reports them: 0 pending, 1 paid, 2 rejected.</summary>
    public class Payment { public string Id, Key, Concept, Method, Contract; public UserRec User; public decimal Amount; public int State; }

    public class MicroDb { public string Id, Listado, Key, Cnae; public double[] Box; }

    public class Store
    {
        public readonly object Gate = new object();
        public readonly DataFile Data;
        public readonly TimeSpan SessionLifetime;
        readonly Dictionary<string, Session> sessions = new Dictionary<string, Session>();
        readonly Dictionary<string, Session> reconnections = new Dictionary<string, Session>();
        public readonly Dictionary<string, Payment> Payments = new Dictionary<string, Payment>();
        public readonly Dictionary<string, MicroDb> MicroDbs = new Dictionary<string, MicroDb>();
        /// <summary>Files served under /files/, by path.</summary>
        public readonly Dictionary<string, KeyValuePair<string, byte[]>> Files = new Dictionary<string, KeyValuePair<string, byte[]>>();
        public readonly List<Dictionary<string, string>> Outbox = new List<Dictionary<string, string>>();
        int counter = 1000;

        public Store(string dataFile, TimeSpan sessionLifetime)
        {
            Data = JsonConvert.DeserializeObject<DataFile>(File.ReadAllText(dataFile, Encoding.UTF8));
            SessionLifetime = sessionLifetime;
            foreach (var p in Data.Partners)
            {
                var rgb = Convert.FromHexString(p.Color.TrimStart('#'));
                Files[$"logos/{p.Cod_Partner}-peque.png"] = new KeyValuePair<string, byte[]>("image/png", Formats.Png(32, rgb));
                Files[$"logos/{p.Cod_Partner}-grande.png"] = new KeyValuePair<string, byte[]>("image/png", Formats.Png(128, rgb));
            }
        }

        public string NextId(string prefix) => prefix + (++counter);

        static string Token() => Convert.ToHexString(RandomNumberGenerator.GetBytes(16)).ToLowerInvariant();

        // ---- sessions ----
        public Session NewSession(UserRec user)
        {
            var s = new Session { Id = Token(), Reconec = Token(), User = user, LastSeen = DateTime.UtcNow };
            sessions[s.Id] = s;
            reconnections[s.Reconec] = s;
            return s;
        }

        /// <summary>The live session for an ID_SESS, its idle time renewed; null when unknown or expired.</summary>
        public Session Touch(string id)
        {
            if (id == null || !sessions.TryGetValue(id, out var s)) return null;
            if (DateTime.UtcNow - s.LastSeen > SessionLifetime)
            {
                sessions.Remove(id);
                return null;
            }
            s.LastSeen = DateTime.UtcNow;
            return s;
        }

        /// <summary>usuario/loginsess: a RECONEC gives its user a new ID_SESS.</summary>
        public Session Reconnect(string reconec)
        {
            if (reconec == null || !reconnections.TryGetValue(reconec, out var s)) return null;
            sessions.Remove(s.Id);
            s.Id = Token();
            s.LastSeen = DateTime.UtcNow;
            sessions[s.Id] = s;
            return s;
        }

        public void EndSession(Session s)
        {
            sessions.Remove(s.Id);
            reconnections.Remove(s.Reconec);
        }

        /// <summary>Test-only: forget an ID_SESS (its RECONEC stays), as an expiry would.</summary>
        public bool Expire(string id) => id != null && sessions.Remove(id);

        // ---- look-ups ----
        public static string Norm(string s)
        {
            if (string.IsNullOrEmpty(s)) return "";
            var sb = new StringBuilder();
            foreach (var ch in s.Normalize(NormalizationForm.FormD))
                if (CharUnicodeInfo.GetUnicodeCategory(ch) != UnicodeCategory.NonSpacingMark)
                    sb.Append(ch == ',' ? ' ' : char.ToUpperInvariant(ch));
            return string.Join(" ", sb.ToString().Split(' ', StringSplitOptions.RemoveEmptyEntries));
        }

        public UserRec UserByLogin(string login) =>
            Data.Usuarios.FirstOrDefault(u => Norm(u.Login) == Norm(login) || Norm(u.Email) == Norm(login));

        public CompanyRec Company(string nif) =>
            string.IsNullOrWhiteSpace(nif) ? null : Data.Empresas.FirstOrDefault(c => string.Equals(c.NIF, nif.Trim(), StringComparison.OrdinalIgnoreCase));

        /// <summary>The positions of one officer (name compared without accents, case or commas).</summary>
        public List<PositionRec> PositionsOf(string name) => Data.Cargos.Where(p => Norm(p.Nombre) == Norm(name)).ToList();

        public List<PositionRec> PositionsIn(string nif) => Data.Cargos.Where(p => p.NIF == nif).ToList();

        /// <summary>id_p is the partner code; after a login CyvoVik.XForms.Data sends the partner's Desc_Partner in it, so both match.</summary>
        public PartnerRec Partner(string code) =>
            string.IsNullOrEmpty(code) ? null : Data.Partners.FirstOrDefault(p => Norm(p.Cod_Partner) == Norm(code) || Norm(p.Desc_Partner) == Norm(code));

        public string ProvinceName(string code) => Data.Provincias.FirstOrDefault(p => p.Codigo == code)?.Literal;

        public RangeRec Range(List<RangeRec> ranges, long value) =>
            ranges.FirstOrDefault(r => value >= r.Min && (r.Max == null || value <= r.Max));

        public string SalesRange(CompanyRec c) => Range(Data.RangosVentas, c.Ventas)?.Valor;

        public string StaffRange(CompanyRec c) => Range(Data.RangosEmpleados, c.Empleados)?.Valor;

        public string Sector(CompanyRec c) => Data.Sectores.FirstOrDefault(s => s.ContainsValue(c.Cnae))?.Literal;

        // ---- billing ----
        public bool IsPaid(UserRec user, string key) =>
            user != null && Payments.Values.Any(p => p.User == user && p.Key == key && p.State == 1);

        public string AddFile(string name, string type, byte[] bytes)
        {
            var path = $"{Token()}/{name}";
            Files[path] = new KeyValuePair<string, byte[]>(type, bytes);
            return path;
        }
    }
}
