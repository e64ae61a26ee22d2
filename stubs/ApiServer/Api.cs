// Stand-in for the web API server's endpoints: the 40 paths under /api/app/v1/ that CyvoVik.XForms.Data's services
// call, answered from the Store with CyvoVik.XForms.Data.Interfaces' own result classes,
// serialized with Newtonsoft so their enum attributes apply; plus the files it hands out, the
// billing stand-in's gateway page (/pasarela/) and, only when started with --test-endpoints, the
// test-only endpoints under /test/.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Net;
using System.Reflection;
using System.Text;
using CyvoVik.XForms.Data.Interfaces.Admin.Model;
using CyvoVik.XForms.Data.Interfaces.Advertising;
using CyvoVik.XForms.Data.Interfaces.Bookmark;
using CyvoVik.XForms.Data.Interfaces.Browser.LocationBrowse.Model;
using CyvoVik.XForms.Data.Interfaces.Common.Model;
using CyvoVik.XForms.Data.Interfaces.Company;
using CyvoVik.XForms.Data.Interfaces.Company.Model;
using CyvoVik.XForms.Data.Interfaces.Countries.Model;
using CyvoVik.XForms.Data.Interfaces.GenericValueStructure;
using CyvoVik.XForms.Data.Interfaces.MicroDB.Model;
using CyvoVik.XForms.Data.Interfaces.Payment;
using CyvoVik.XForms.Data.Interfaces.Payment.Model;
using CyvoVik.XForms.Data.Interfaces.Provinces.Model;
using CyvoVik.XForms.Data.Interfaces.Register.Model;
using CyvoVik.XForms.Data.Interfaces.Surveillance;
using CyvoVik.XForms.Data.Interfaces.User.Model;
using CyvoVik.XForms.Data.Interfaces.VersionChecking.Model;
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Http;
using Newtonsoft.Json;
using Newtonsoft.Json.Serialization;
using AdminBrowse = CyvoVik.XForms.Data.Interfaces.Browser.AdministratorBrowse.Model;
using CompanyBrowse = CyvoVik.XForms.Data.Interfaces.Browser.CompanyBrowse.Model;
using VigenceData = CyvoVik.XForms.Data.Interfaces.Admin.Model.AdminReportResult.ApiAppData.VigenceData;

namespace ApiServer
{
    /// <summary>One request: its parameters (query first, then form), its session and the server's root URL.</summary>
    public class Req
    {
        public HttpContext Http;
        public Store Store;
        public Session Session;

        public string this[string key] =>
            Http.Request.Query.TryGetValue(key, out var q) ? q.ToString()
            : Http.Request.HasFormContentType && Http.Request.Form.TryGetValue(key, out var f) ? f.ToString() : null;

        public int Int(string key) => int.TryParse(this[key], NumberStyles.Integer, CultureInfo.InvariantCulture, out var v) ? v : 0;

        public UserRec User => Session?.User;

        /// <summary>The user for what a login unlocks: null for a guest (no session, or a TIPO_USUARIO other than "0"/"2").</summary>
        public UserRec Known => User != null && User.IsKnown ? User : null;

        public string Root => $"{Http.Request.Scheme}://{Http.Request.Host}";

        public PartnerRec Partner => Store.Partner(this["id_p"]) ?? Store.Partner(User?.Partner);
    }

    /// <summary>Serializes CyvoVik.XForms.Data.Interfaces' classes as the wire shape: their computed, read-only members stay out.</summary>
    class WireResolver : DefaultContractResolver
    {
        static readonly HashSet<string> Computed = new HashSet<string> { "ParsedData", "IsIconControl", "IsListItemControl", "IsScrollIcon" };

        protected override JsonProperty CreateProperty(MemberInfo member, MemberSerialization memberSerialization)
        {
            var p = base.CreateProperty(member, memberSerialization);
            if (member.DeclaringType.Assembly == typeof(ControlData).Assembly && (!p.Writable || Computed.Contains(p.PropertyName)))
                p.ShouldSerialize = _ => false;
            return p;
        }
    }

    /// <summary>What a purchase is about (sgc/infoconsumo, sgc/referenciapago): t=1 a company report, t=2 an officer report, t=3 a micro-database.</summary>
    class Product
    {
        public PurchaseType Type;
        public string Key, Id, Title, Concept, Cnae;
        public double[] Box;
        public decimal Price;
        public List<string> Lines;
    }

    public static class Api
    {
        const string BASE = "/api/app/v1/";
        const int PAGE = 10;
        const string NOT_BOUGHT = "Informe no adquirido: algunos datos solo se muestran tras la compra";
        static readonly CultureInfo Es = CultureInfo.GetCultureInfo("es-ES");
        static readonly CultureInfo Inv = CultureInfo.InvariantCulture;
        static readonly JsonSerializerSettings Settings = new JsonSerializerSettings { NullValueHandling = NullValueHandling.Ignore, ContractResolver = new WireResolver() };

        enum Auth { None, Optional, Required }

        static IResult Json(object body, int status = 200) =>
            Results.Content(JsonConvert.SerializeObject(body, Settings), "application/json", Encoding.UTF8, status);

        static ControlData Ok(string toast = null, string message = "OK", int code = 2000) =>
            new ControlData { Cod_Retorno = code, Des_Retorno = message, Resultado = 1, Toast = toast };

        static IResult Error(int status, string message) =>
            Json(new { Control = new ControlData { Cod_Retorno = status, Des_Retorno = message, Resultado = 0 } }, status);

        static IResult Html(string title, string body) =>
            Results.Content($"<!DOCTYPE html><html><head><meta charset=\"utf-8\"><title>{title}</title></head><body><h1>{title}</h1>{body}</body></html>", "text/html", Encoding.UTF8);

        static PaginationData Page(int total, int from, int count) => new PaginationData
        {
            Totales = total, Tam_Pagina = PAGE, Anteriores = from, Actual = from / PAGE + 1, Posteriores = from + count < total ? from + count : 0
        };

        static AdType Publi(Req r) => r.Known?.Tipo == "0" || r.Partner != null ? AdType.No_Publi : AdType.Banner;

        static string CompanyKey(CompanyRec c) => "1|" + c.NIF;

        static string AdminKey(string name) => "2|" + Store.Norm(name);

        static double[] Box(Req r)
        {
            var box = new[] { "DLLon", "DLLat", "URLon", "URLat" }
                .Select(k => double.TryParse(r[k], NumberStyles.Float, Inv, out var v) ? v : (double?)null).ToList();
            return box.All(v => v.HasValue) ? box.Select(v => v.Value).ToArray() : null;
        }

        static bool Inside(double[] b, CompanyRec c) => b == null ||
            c.Longitud >= Math.Min(b[0], b[2]) && c.Longitud <= Math.Max(b[0], b[2]) && c.Latitud >= Math.Min(b[1], b[3]) && c.Latitud <= Math.Max(b[1], b[3]);

        /// <summary>Filters arrive as codes joined by '-' (CyvoVik.XForms joins the selected values so) or ','.</summary>
        static bool InFilter(string filter, string code) =>
            string.IsNullOrEmpty(filter) || filter.Split(new[] { '-', ',' }, StringSplitOptions.RemoveEmptyEntries).Contains(code);

        static SessionDataModel SessionModel(Req r, Session s) => new SessionDataModel
        {
            ID_SESS = s.Id, RECONEC = s.Reconec, NOMBRE = s.User.Nombre, APELL = s.User.Apellidos, EMAIL = s.User.Email,
            USER = s.User.Login, TIPO_USUARIO = s.User.Tipo, Partner = PartnerModel(r, r.Store.Partner(s.User.Partner))
        };

        static PartnerDataModel PartnerModel(Req r, PartnerRec p) => p == null ? null : new PartnerDataModel
        {
            Cod_Partner = p.Cod_Partner, Desc_Partner = p.Desc_Partner,
            Ico_Part_Peque = $"{r.Root}/files/logos/{p.Cod_Partner}-peque.png", Ico_Part_Grand = $"{r.Root}/files/logos/{p.Cod_Partner}-grande.png"
        };

        static IResult LoggedIn(Req r, UserRec u)
        {
            var control = u.CambiarPassword ? Ok(message: "Te recomendamos cambiar la contraseña", code: 2008) : Ok();
            return Json(new LoginResult { Control = control, User = SessionModel(r, r.Store.NewSession(u)) });
        }

        static CompanyTagData Tag(Req r, CompanyRec c, bool paid, bool report) => new CompanyTagData
        {
            Agrupacion = Cards.Company(r.Store, c, r.Known, paid, report),
            Interno = new CompanyTagData.InternData
            {
                Publi = Publi(r),
                Favoritos = r.User?.Favoritos.Any(f => f.Value == c.NIF) == true ? "1" : "0",
                Vigilancia = r.User?.Vigilancia[(int)SurveillanceTypeEnum.Company].Any(f => f.Value == c.NIF) == true ? "1" : "0",
                InfoExtra = new CompanyTagData.InfoExtra
                {
                    NIF = Formats.Encode(c.NIF), Denominacion = Formats.Encode(c.Nombre), Direccion = Formats.Encode(c.Direccion),
                    Localidad = Formats.Encode(c.Localidad), CP = Formats.Encode(c.CP), Cod_Provincia = Formats.Encode(c.Provincia),
                    Cod_Pais = Formats.Encode("ES")
                },
                Filtros = new CompanyTagData.Filter { IdActividad = c.Cnae, IdFacturacion = r.Store.SalesRange(c), IdEmpleados = r.Store.StaffRange(c) }
            }
        };

        static byte[] ReportPdf(Store store, CompanyRec c)
        {
            var lines = new List<string>
            {
                $"NIF: {c.NIF}", $"Domicilio: {c.Direccion}, {c.CP} {c.Localidad} ({store.ProvinceName(c.Provincia)})",
                $"Actividad: CNAE {c.Cnae} - {c.Actividad}", $"Constitución: {c.Constitucion}   Capital social: {c.Capital} EUR",
                $"Empleados: {c.Empleados}", "", "Cuentas anuales (EUR)"
            };
            lines.AddRange(c.Ejercicios.Select(y => $"  {y.Anio}: ventas {y.Ventas}, resultado {y.Resultado}"));
            lines.Add("");
            lines.Add("Cargos");
            lines.AddRange(store.PositionsIn(c.NIF).Select(p => $"  {p.Nombre}: {p.Cargo} ({p.Desde} - {p.Hasta ?? "vigente"})"));
            return Formats.Pdf($"Informe de empresa: {c.Nombre}", lines);
        }

        static IEnumerable<CompanyRec> MicroDbCompanies(Store store, MicroDb md) =>
            store.Data.Empresas.Where(c => Inside(md.Box, c) && InFilter(md.Cnae, c.Cnae)).OrderBy(c => c.Nombre, StringComparer.Ordinal);

        static byte[] MicroDbCsv(Store store, MicroDb md) => Formats.Csv(
            new[] { new[] { "NIF", "Denominacion", "Direccion", "CP", "Localidad", "Provincia", "CNAE", "Actividad", "Telefono", "Email", "Web", "Ventas", "Empleados" } }
            .Concat(MicroDbCompanies(store, md).Select(c => new[]
            {
                c.NIF, c.Nombre, c.Direccion, c.CP, c.Localidad, store.ProvinceName(c.Provincia), c.Cnae, c.Actividad, c.Telefono, c.Email, c.Web,
                store.Range(store.Data.RangosVentas, c.Ventas)?.Literal, store.Range(store.Data.RangosEmpleados, c.Empleados)?.Literal
            })));

        static Product ProductOf(Req r, out IResult error)
        {
            error = null;
            var store = r.Store;
            switch (r["t"])
            {
                case "1":
                    var c = store.Company(r["q"]);
                    if (c != null)
                        return new Product
                        {
                            Type = PurchaseType.Company, Key = CompanyKey(c), Id = c.NIF, Title = $"Informe de {c.Nombre}", Concept = $"Informe de empresa {c.NIF}", Price = 9.95m,
                            Lines = new List<string> { "Cuentas anuales de los últimos ejercicios", "Evolución de ventas y resultados", "Cargos vigentes e históricos", "Informe en PDF" }
                        };
                    error = Error(400, "No se ha encontrado la empresa");
                    return null;
                case "2":
                    var positions = store.PositionsOf(r["admin0"]);
                    if (positions.Count > 0)
                        return new Product
                        {
                            Type = PurchaseType.Administrator, Key = AdminKey(positions[0].Nombre), Id = positions[0].Nombre, Title = $"Informe de {positions[0].Nombre}",
                            Concept = $"Informe de directivo {positions[0].Nombre}", Price = 4.95m,
                            Lines = new List<string> { "Cargos vigentes", "Cargos históricos con sus fechas" }
                        };
                    error = Error(400, "No se ha encontrado el directivo");
                    return null;
                case "3":
                    var box = Box(r);
                    if (box == null)
                    {
                        error = Error(400, "Indica la zona del mapa");
                        return null;
                    }
                    var count = store.Data.Empresas.Count(e => Inside(box, e) && InFilter(r["CNAE"], e.Cnae));
                    if (count > 0)
                        return new Product
                        {
                            Type = PurchaseType.MicroBD, Key = "3|" + string.Join(",", box.Select(v => v.ToString("R", Inv))), Box = box, Cnae = r["CNAE"],
                            Title = $"Base de datos de {count} empresas de la zona", Concept = $"Base de datos de marketing ({count} empresas)",
                            Price = Math.Max(5m, 0.25m * count), Lines = new List<string> { "Fichero CSV con datos de contacto y actividad", $"{count} empresas" }
                        };
                    error = Error(400, "No hay empresas en la zona seleccionada");
                    return null;
                default:
                    error = Error(400, "Tipo de compra no válido");
                    return null;
            }
        }

        /// <summary>The purchase options: a guest logs in first; a registered user becomes a customer (TO_CLI) or pays at once
        /// (TO_TPV, TO_BDD_MKT for a micro-database); a customer pays at once; what is already paid just continues.</summary>
        static List<ModoResult> Modes(Req r, Product p)
        {
            ModoResult Mode(string title, string button, Lint lint, string contract, string price, string text) => new ModoResult
            {
                Titulo = title, Texto_Boton = button, Lint = lint, Tipo_Contrato = contract, Texto_Precio = price,
                Desc_Texto_Precio = price == null ? null : "IVA incluido", Descripcion = new List<DescripcionItem> { new DescripcionItem { Texto = text } }
            };
            var u = r.Known;
            if (u == null)
                return new List<ModoResult> { Mode("Accede para comprar", "Iniciar sesión", Lint.TO_LOGIN, null, null, "Inicia sesión o crea una cuenta gratuita para comprar.") };
            if (r.Store.IsPaid(u, p.Key))
                return new List<ModoResult> { Mode("Ya lo has comprado", "Continuar", Lint.TO_CONTINUE, null, null, "Puedes consultarlo cuando quieras.") };
            var price = p.Price.ToString("0.00", Es) + " €";
            var modes = new List<ModoResult> { Mode("Compra directa", "Comprar", p.Type == PurchaseType.MicroBD ? Lint.TO_BDD_MKT : Lint.TO_TPV, "UNIDAD", price, "Pago único con tarjeta o PayPal.") };
            if (u.Tipo != "0")
                modes.Insert(0, Mode("Hazte cliente", "Continuar", Lint.TO_CLI, "CLIENTE", price, "Completa tus datos de facturación y paga con tarjeta, PayPal o domiciliación."));
            return modes;
        }

        static List<T> PageOf<T>(List<KeyValuePair<string, string>> all, int ini, Func<KeyValuePair<string, string>, T> item, out int more)
        {
            ini = Math.Max(0, ini);
            var page = all.Skip(ini).Take(PAGE).Select(item).ToList();
            more = ini + page.Count < all.Count ? 1 : 0;
            return page;
        }

        public static void Map(WebApplication app, Store store, bool testEndpoints)
        {
            void On(string verb, string path, Auth auth, Func<Req, IResult> handler) =>
                app.MapMethods(BASE + path, new[] { verb }, async (HttpContext http) =>
                {
                    if (http.Request.HasFormContentType)
                        await http.Request.ReadFormAsync();
                    lock (store.Gate)
                    {
                        var r = new Req { Http = http, Store = store };
                        var s = auth == Auth.None ? null : r["s"];
                        if (!string.IsNullOrEmpty(s))
                        {
                            r.Session = store.Touch(s);
                            if (r.Session == null)
                                return Error(401, "La sesión ha caducado");
                        }
                        else if (auth == Auth.Required)
                            return Error(401, "Necesitas iniciar sesión");
                        return handler(r);
                    }
                });

            // ---- users and sessions ----
            On("GET", "usuario/login", Auth.None, r =>
            {
                var u = store.UserByLogin(r["n"]);
                return u == null || u.Password != r["p"] ? Error(401, "Usuario o contraseña incorrectos") : LoggedIn(r, u);
            });

            On("GET", "usuario/loginrrss", Auth.None, r =>
            {
                var t = r.Int("t");
                var u = store.Data.Usuarios.FirstOrDefault(x => x.Social.Any(sn => sn.Tipo == t && sn.Token == r["id_r"]));
                return u == null ? Error(401, "Esta cuenta no está asociada a ningún usuario") : LoggedIn(r, u);
            });

            On("GET", "usuario/loginsess", Auth.None, r =>
            {
                var s = store.Reconnect(r["s"]);
                return s == null ? Error(401, "No se ha podido recuperar la sesión") : Json(new LoginResult { Control = Ok(), User = SessionModel(r, s) });
            });

            On("GET", "usuario/loginpartner", Auth.Optional, r =>
            {
                var p = store.Partner(r["id_p"]);
                return p == null ? Error(400, "Código de partner no válido") : Json(new LoginPartnerResult { Control = Ok(), Partner = PartnerModel(r, p) });
            });

            On("GET", "usuario/logout", Auth.Required, r =>
            {
                store.EndSession(r.Session);
                return Json(new LogOutResult { Control = Ok() });
            });

            On("PUT", "usuario/registro", Auth.None, r =>
            {
                string name = r["n"], email = r["e"], password = r["p"];
                if (string.IsNullOrWhiteSpace(name) || string.IsNullOrWhiteSpace(email) || !email.Contains('@'))
                    return Error(400, "Indica tu nombre y un correo electrónico válido");
                if (password == null || password.Length < 8)
                    return Error(400, "La contraseña debe tener al menos 8 caracteres");
                if (store.UserByLogin(email) != null)
                    return Error(400, "Ya existe una cuenta con ese correo electrónico");
                var u = new UserRec { Login = email, Email = email, Password = password, Nombre = name, Apellidos = r["a"] };
                store.Data.Usuarios.Add(u);
                return Json(new RegisterResult { Control = Ok(), User = SessionModel(r, store.NewSession(u)) });
            });

            On("POST", "usuario/resetpass", Auth.None, r =>
            {
                var u = store.UserByLogin(r["q"]);
                if (u == null)
                    return Error(400, "No hay ninguna cuenta con ese correo electrónico");
                // No mail goes out here: the message is only appended to Outbox, which
                // /test/outbox returns, yet the reply tells the user a mail was sent. The report
                // and micro-database mails further down work the same way.
                store.Outbox.Add(new Dictionary<string, string> { ["Para"] = u.Email, ["Asunto"] = "Restablecer la contraseña" });
                return Json(new LoginResult { Control = Ok("Te hemos enviado un correo para restablecer la contraseña") });
            });

            On("GET", "usuario/editInfo", Auth.Required, r =>
            {
                var u = r.User;
                u.Nombre = r["n"] ?? u.Nombre;
                u.Apellidos = r["a"] ?? u.Apellidos;
                u.Telefono = r["t"] ?? u.Telefono;
                u.NIF = r["c"] ?? u.NIF;
                return Json(new EditUserInfoResult { Control = Ok() });
            });

            On("GET", "usuario/datos", Auth.Required, r => Json(new UserDataResult
            {
                Control = Ok(),
                Datos_Usuario = new UserDataResult.UserData { Agrupacion = Cards.Account(store, r.User), Notifica_Push = r.User.NotificaPush }
            }));

            On("POST", "usuario/datos", Auth.Required, r =>
            {
                var u = r.User;
                List<ActionParam> changes;
                try { changes = JsonConvert.DeserializeObject<List<ActionParam>>(r["ar"] ?? "[]") ?? new List<ActionParam>(); }
                catch (JsonException) { return Error(400, "Datos no válidos"); }
                string Val(string code) => changes.FirstOrDefault(x => x.CODE == code)?.VALOR;
                if (Val("PASS_NEW") != null)
                {
                    if (Val("PASS_ACT") != u.Password)
                        return Error(400, "La contraseña actual no es correcta");
                    u.Password = Val("PASS_NEW");
                    u.CambiarPassword = false;
                }
                var email = Val("EMAIL");
                if (email != null && store.Data.Usuarios.Any(x => x != u && Store.Norm(x.Email) == Store.Norm(email)))
                    return Error(400, "Ese correo electrónico ya está en uso");
                u.Email = email ?? u.Email;
                u.Nombre = Val("NOMBRE") ?? u.Nombre;
                u.Apellidos = Val("APELL") ?? u.Apellidos;
                u.Telefono = Val("TEL") ?? u.Telefono;
                u.NIF = Val("CIF") ?? u.NIF;
                return Json(new UserDataResult
                {
                    Control = Ok("Datos guardados"),
                    Datos_Usuario = new UserDataResult.UserData { Agrupacion = Cards.Account(store, u), Notifica_Push = u.NotificaPush }
                });
            });

            On("PUT", "usuario/alta", Auth.Required, r =>
            {
                if (r["c_c"] != bool.TrueString)
                    return Error(400, "Debes aceptar las condiciones de contratación");
                var u = r.User;
                u.Nombre = r["n"] ?? u.Nombre;
                u.Apellidos = r["a"] ?? u.Apellidos;
                u.NIF = r["q"] ?? u.NIF;
                u.Telefono = r["t"] ?? u.Telefono;
                u.Email = r["e"] ?? u.Email;
                u.Direccion = r["d"];
                u.Localidad = r["l"];
                u.Provincia = r["pr"];
                u.CP = r["cp"];
                u.Pais = r["c"];
                u.Empresa = r["em"];
                u.Tipo = "0";
                return Json(new SetBillingInfoResult { Control = Ok(), User = SessionModel(r, r.Session) });
            });

            On("GET", "usuario/cambiopush", Auth.Required, r =>
            {
                var p = r["p"];
                if (p != "1" && p != "2")
                    return Error(400, "Valor no válido");
                r.User.NotificaPush = p == "1" ? "1" : "0";
                return Json(new SurveillanceSettingsResult { Control = Ok() });
            });

            On("GET", "aplicaciones/verificar", Auth.None, r =>
            {
                var v = store.Data.Versiones.FirstOrDefault(x => string.Equals(x.Plataforma, r["tipoPlataforma"], StringComparison.OrdinalIgnoreCase));
                Version.TryParse(r["version"] ?? "", out var current);
                var upToDate = v == null || current != null && current >= Version.Parse(v.Actual);
                var forced = v != null && (current == null || current < Version.Parse(v.Minima));
                return Json(new VersionCheckResult
                {
                    Control = Ok(),
                    Actualizacion = new VersionCheckResult.ActualizacionResult
                    {
                        Actualizada = upToDate, Obligado = forced, Texto_Boton = "Actualizar", UrlDestino = r.Root + "/",
                        Texto = upToDate ? "Tienes la última versión" : forced ? $"Necesitas la versión {v.Actual} para seguir" : $"Hay una versión nueva: {v.Actual}"
                    }
                });
            });

            // ---- decoder lists ----
            On("GET", "decoder/provincias", Auth.None, r => Json(new ProvinceResult
            {
                Control = Ok(), Provincias = store.Data.Provincias.Select(p => new Province { Codigo = p.Codigo, Literal = p.Literal, Literal_Normalizado = Store.Norm(p.Literal) }).ToList()
            }));
            On("GET", "decoder/listadopaises", Auth.None, r => Json(new CountryResult { Control = Ok(), Paises = store.Data.Paises }));
            On("GET", "decoder/listadocnae", Auth.None, r => Json(new FilterSectorResult { Control = Ok(), CNAES = store.Data.Sectores }));
            On("GET", "decoder/rangov", Auth.None, r => Json(new FilterResult
            {
                Control = Ok(), Rangos = store.Data.RangosVentas.Select(x => new FilterItem { Literal = x.Literal, Valor = x.Valor }).ToList()
            }));
            On("GET", "decoder/rangoe", Auth.None, r => Json(new FilterResult
            {
                Control = Ok(), Rangos = store.Data.RangosEmpleados.Select(x => new FilterItem { Literal = x.Literal, Valor = x.Valor }).ToList()
            }));

            // ---- searches ----
            On("GET", "buscador/empresa", Auth.Optional, r =>
            {
                var q = Store.Norm(r["q"]);
                var province = r["p"];
                var type = r.Int("a");
                var from = Math.Max(0, r.Int("f"));
                if (q.Length == 0 && string.IsNullOrEmpty(province))
                    return Error(400, "Escribe un nombre o un NIF");
                bool Has(string text) => text != null && Store.Norm(text).Contains(q);
                var hits = store.Data.Empresas
                    .Where(c => (string.IsNullOrEmpty(province) || c.Provincia == province) && (type == 0 || (type == 2) == c.Autonomo)
                                && (Has(c.Nombre) || Has(c.NIF) || Has(c.DenominacionAnterior)))
                    .OrderBy(c => c.Nombre, StringComparer.Ordinal).ToList();
                if (hits.Count == 0)
                    return Results.StatusCode(204);
                var partner = r.Partner;
                var page = hits.Skip(from).Take(PAGE).Select(c =>
                {
                    var byFormerName = !Has(c.Nombre) && !Has(c.NIF);
                    return new CompanyListItem
                    {
                        NIF = c.NIF, Nombre = c.Nombre, Provincia = store.ProvinceName(c.Provincia), Cod_Prov = int.Parse(c.Provincia, Inv),
                        Tipo_Deno = byFormerName ? "Denominación anterior" : null, Deno_B = byFormerName ? c.DenominacionAnterior : null,
                        Cod_Vida_Deno = byFormerName ? "0" : "1", Ventas = (int)(c.Ventas / 1000),
                        Logo_Partner = partner != null && partner.Empresas.Contains(c.NIF) ? "1" : "0"
                    };
                }).ToList();
                var single = hits.Count == 1 && from == 0;
                return Json(new CompanyBrowse.CompanyBrowseResult
                {
                    Control = new CompanyBrowse.CompanySearchControlData
                    {
                        Cod_Retorno = 2000, Des_Retorno = "OK", Resultado = 1, Lint = single ? Lint.TO_FICHA_EMP : Lint.NULL, CIF = single ? hits[0].NIF : null
                    },
                    Interno = new CompanyBrowse.InternData { Publi = Publi(r) },
                    Listado = new CompanyListData { Paginacion = Page(hits.Count, from, page.Count), Empresas = page }
                }, single ? 301 : 200);
            });

            On("GET", "buscador/admin", Auth.Optional, r =>
            {
                var q = Store.Norm(r["q"]);
                var from = Math.Max(0, r.Int("f"));
                if (q.Length == 0)
                    return Error(400, "Escribe un nombre");
                var names = store.Data.Cargos.Select(p => p.Nombre).Distinct().Where(n => Store.Norm(n).Contains(q)).OrderBy(n => n, StringComparer.Ordinal).ToList();
                if (names.Count == 0)
                    return Results.StatusCode(204);
                var page = names.Skip(from).Take(PAGE).Select(n => new AdminBrowse.AdministratorListItem { Nombre = n }).ToList();
                return Json(new AdminBrowse.AdministratorBrowseResult
                {
                    Control = Ok(), Interno = new AdminBrowse.InternData { Publi = Publi(r) },
                    Listado = new AdminBrowse.AdministratorListData { Paginacion = Page(names.Count, from, page.Count), Dirigentes = page }
                });
            });

            // Map pins (a box and optional filters) and twins (filters only).
            On("GET", "marketing/listadoEmpresas", Auth.Optional, r =>
            {
                var box = Box(r);
                string cnae = r["CNAE"], sales = r["RANGOV"], staff = r["RANGOE"];
                if (box == null && string.IsNullOrEmpty(cnae) && string.IsNullOrEmpty(sales) && string.IsNullOrEmpty(staff))
                    return Error(400, "Indica una zona o un filtro");
                var partner = r.Partner;
                var pins = store.Data.Empresas
                    .Where(c => Inside(box, c) && InFilter(cnae, c.Cnae) && InFilter(sales, store.SalesRange(c)) && InFilter(staff, store.StaffRange(c)))
                    .Select((c, i) =>
                    {
                        var client = partner != null && partner.Empresas.Contains(c.NIF);
                        return new LocationCompany
                        {
                            NIF = c.NIF, Nombre = c.Nombre, Provincia = store.ProvinceName(c.Provincia), Latitud = c.Latitud.ToString(Es), Longitud = c.Longitud.ToString(Es),
                            Row_index = i + 1, CodActividad = c.Cnae, Rng_Ventas = store.SalesRange(c), Rng_Empleados = store.StaffRange(c),
                            Empresa_Extra = new Empresa_Extra { Empresa_Cliente = client ? 1 : 0 }, Logo_Partner = client ? "1" : "0"
                        };
                    }).ToList();
                // Companies at the same point (same building) come as a group.
                var places = pins.GroupBy(p => p.Latitud + ";" + p.Longitud).ToList();
                return Json(new LocationBrowseResult
                {
                    Control = Ok(),
                    Listado_Empresas = new LocationBrowseModel
                    {
                        Contador = pins.Count,
                        Lista_Empresas_Sencillo = new LocationSimpleCompanyList { Empresa_Encontrada = places.Where(g => g.Count() == 1).Select(g => g.First()).ToList() },
                        Lista_Empresas_Grupo = new LocationGroupCompanyList
                        {
                            Grupo_Empresa = places.Where(g => g.Count() > 1).Select(g => new LocationGroupCompany { Empresa_Encontrada = g.ToList() }).ToList()
                        }
                    }
                });
            });

            On("GET", "marketing/gemelas", Auth.Optional, r =>
            {
                var c = store.Company(r["q"]);
                if (c == null)
                    return Error(400, "No se ha encontrado la empresa");
                return Json(new TwinsFilterResult
                {
                    Control = Ok(),
                    Etiqueta = new TwinsFilterResult.EtiquetaData
                    {
                        Interno = new TwinsFilterResult.EtiquetaData.InternoData
                        {
                            Filtros = new TwinsFilterResult.EtiquetaData.InternoData.FiltrosData { IdActividad = c.Cnae, IdFacturacion = store.SalesRange(c), IdEmpleados = store.StaffRange(c) }
                        }
                    }
                });
            });

            // ---- company cards and reports ----
            On("GET", "ficha/empresa", Auth.Optional, r =>
            {
                var c = store.Company(r["q"]);
                if (c == null)
                    return Error(400, "No se ha encontrado la empresa");
                return Json(new CompanyCardResult { Control = Ok(), Etiqueta = Tag(r, c, store.IsPaid(r.Known, CompanyKey(c)), false) });
            });

            On("GET", "informe/empresa", Auth.Optional, r =>
            {
                var c = store.Company(r["q"]);
                if (c == null)
                    return Error(400, "No se ha encontrado la empresa");
                var paid = store.IsPaid(r.Known, CompanyKey(c));
                return Json(new CompanyReportResult { Control = paid ? Ok() : Ok(message: NOT_BOUGHT), Etiqueta = Tag(r, c, paid, true) });
            });

            On("GET", "informe/pdfempresa", Auth.Required, r =>
            {
                var c = store.Company(r["q"]);
                if (c == null)
                    return Error(400, "No se ha encontrado la empresa");
                if (!store.IsPaid(r.Known, CompanyKey(c)))
                    return Error(406, "Informe no adquirido");
                // The PDF is built from the Store's current data on every call, so two downloads
                // of one report can differ if the Store changed in between.
                var path = store.AddFile($"{c.NIF}.pdf", "application/pdf", ReportPdf(store, c));
                return Json(new CompanyReportPdf { Control = Ok(), Url_Informe = $"{r.Root}/files/{path}" });
            });

            On("GET", "informe/email", Auth.Required, r =>
            {
                var c = store.Company(r["q"]);
                if (c == null)
                    return Error(400, "No se ha encontrado la empresa");
                if (!store.IsPaid(r.Known, CompanyKey(c)))
                    return Error(406, "Informe no adquirido");
                var to = r["e"] ?? r.User.Email;
                var path = store.AddFile($"{c.NIF}.pdf", "application/pdf", ReportPdf(store, c));
                store.Outbox.Add(new Dictionary<string, string> { ["Para"] = to, ["Asunto"] = $"Informe de {c.Nombre}", ["Adjunto"] = $"{r.Root}/files/{path}" });
                return Json(new CompanyCardResult { Control = Ok($"Te hemos enviado el informe a {to}") });
            });

            // ---- officer cards and reports ----
            On("GET", "ficha/admin", Auth.Optional, r =>
            {
                var positions = store.PositionsOf(r["admin0"]);
                if (positions.Count == 0)
                    return Error(400, "No se ha encontrado el directivo");
                var name = positions[0].Nombre;
                return Json(new AdminCardResult
                {
                    Control = Ok(),
                    FICHA_ADMINISTRADORES = new AdminTagData
                    {
                        Agrupacion = Cards.Admin(store, name, positions, r.Known, store.IsPaid(r.Known, AdminKey(name))),
                        Interno = new InterData
                        {
                            Publi = Publi(r), Favoritos = "0",
                            Vigilancia = r.User?.Vigilancia[(int)SurveillanceTypeEnum.Administrator].Any(w => Store.Norm(w.Value) == Store.Norm(name)) == true ? "1" : "0"
                        }
                    }
                });
            });

            On("GET", "informe/admin", Auth.Optional, r =>
            {
                var positions = store.PositionsOf(r["admin0"]);
                if (positions.Count == 0)
                    return Error(400, "No se ha encontrado el directivo");
                var paid = store.IsPaid(r.Known, AdminKey(positions[0].Nombre));
                var former = positions.Where(p => !p.Vigente).ToList();
                VigenceData Block(string literal, IEnumerable<PositionRec> list) => new VigenceData
                {
                    LITERAL = literal,
                    DIRIGENTE = new VigenceData.AdminsData
                    {
                        DIRI = list.Select(p => new VigenceData.AdminsData.AdminData
                        {
                            CIF = p.NIF, CARGO = p.Cargo, DENO = store.Company(p.NIF)?.Nombre, PROVINCIA = store.ProvinceName(store.Company(p.NIF)?.Provincia)
                        }).ToList()
                    }
                };
                return Json(new AdminReportResult
                {
                    Control = paid ? Ok() : Ok(message: NOT_BOUGHT),
                    API_APP = new AdminReportResult.ApiAppData
                    {
                        Vigencia = Block("Cargos vigentes", positions.Where(p => p.Vigente)),
                        NoVigencia = paid ? Block("Cargos históricos", former) : Block($"Cargos históricos ({former.Count}): disponibles al comprar el informe", new PositionRec[0])
                    }
                });
            });

            // ---- bookmarks ----
            On("GET", "usuario/favoritos", Auth.Required, r =>
            {
                var all = r.User.Favoritos;
                if (all.Count == 0)
                    return Results.StatusCode(204);
                var ini = Math.Max(0, r.Int("ini"));
                var page = PageOf(all, ini, f => new Bookmark_Item { Id_Favorito = f.Key, NIF = f.Value, Razon_Social = store.Company(f.Value)?.Nombre }, out var more);
                return Json(new BookmarkResult { Control = Ok(), Lista_Entidades = new Bookmark_List { Entidad = page, ini = ini, resultados_pagina = page.Count, hayMas = more } });
            });

            On("PUT", "usuario/favoritos", Auth.Required, r =>
            {
                var c = store.Company(r["q"]);
                if (c == null)
                    return Error(400, "No se ha encontrado la empresa");
                if (r.User.Favoritos.Any(f => f.Value == c.NIF))
                    return Json(new BookmarkResult { Control = Ok(message: "La empresa ya estaba en favoritos") });
                r.User.Favoritos.Add(new KeyValuePair<string, string>(store.NextId("F"), c.NIF));
                return Json(new BookmarkResult { Control = Ok() });
            });

            On("DELETE", "usuario/favoritos", Auth.Required, r =>
            {
                var removed = r.User.Favoritos.RemoveAll(f => string.Equals(f.Value, r["q"], StringComparison.OrdinalIgnoreCase));
                return removed == 0 ? Error(400, "La empresa no está en favoritos") : Json(new BookmarkResult { Control = Ok() });
            });

            // ---- watch lists: t=1 companies by NIF, t=2 officers by name ----
            IResult Watch(Req r, Func<List<KeyValuePair<string, string>>, IResult> act)
            {
                var t = r.Int("t");
                return t == (int)SurveillanceTypeEnum.Company || t == (int)SurveillanceTypeEnum.Administrator ? act(r.User.Vigilancia[t]) : Error(400, "Tipo de vigilancia no válido");
            }
            string Watched(Req r)
            {
                if (r.Int("t") == (int)SurveillanceTypeEnum.Company)
                    return store.Company(r["q"])?.NIF;
                return store.PositionsOf(r["q"]).FirstOrDefault()?.Nombre;
            }

            On("GET", "vigilancia", Auth.Required, r => Watch(r, list =>
            {
                if (list.Count == 0)
                    return Results.StatusCode(204);
                var ini = Math.Max(0, r.Int("ini"));
                var companies = r.Int("t") == (int)SurveillanceTypeEnum.Company;
                var page = PageOf(list, ini, w =>
                {
                    var positions = companies ? store.PositionsIn(w.Value) : store.PositionsOf(w.Value);
                    return new Surveillance_Item
                    {
                        Id_Vigilancia = w.Key, NIF = w.Value, Razon_Social = companies ? store.Company(w.Value)?.Nombre : w.Value,
                        // The latest change of position published for it.
                        Oid_Publicacion = positions.SelectMany(p => new[] { p.Desde, p.Hasta }).Where(d => d != null).DefaultIfEmpty().Max()
                    };
                }, out var more);
                return Json(new SurveillanceResult { Control = Ok(), Lista_Entidades = new Surveillance_List { Entidad = page, ini = ini, resultados_pagina = page.Count, hayMas = more } });
            }));

            On("PUT", "vigilancia", Auth.Required, r => Watch(r, list =>
            {
                var key = Watched(r);
                if (key == null)
                    return Error(400, "No se ha encontrado lo que quieres vigilar");
                if (list.Any(w => Store.Norm(w.Value) == Store.Norm(key)))
                    return Json(new SurveillanceResult { Control = Ok(message: "Ya estaba en vigilancia") });
                list.Add(new KeyValuePair<string, string>(store.NextId("V"), key));
                return Json(new SurveillanceResult { Control = Ok() });
            }));

            On("DELETE", "vigilancia", Auth.Required, r => Watch(r, list =>
                list.RemoveAll(w => Store.Norm(w.Value) == Store.Norm(r["q"])) == 0
                    ? Error(400, "No está en vigilancia")
                    : Json(new SurveillanceResult { Control = Ok() })));

            // ---- micro-databases ----
            On("GET", "marketing/idmicrobase", Auth.Required, r =>
            {
                if (!store.MicroDbs.TryGetValue(r["id"] ?? "", out var md))
                    return Error(400, "Base de datos no encontrada");
                return store.IsPaid(r.Known, md.Key) ? Json(new MicroBDIdResult { Control = Ok(), IdListado = md.Listado }) : Error(406, "Base de datos no adquirida");
            });

            On("GET", "marketing/descarga", Auth.Required, r =>
            {
                var md = store.MicroDbs.Values.FirstOrDefault(m => m.Listado == r["idlistado"]);
                if (md == null)
                    return Error(400, "Base de datos no encontrada");
                if (!store.IsPaid(r.Known, md.Key))
                    return Error(406, "Base de datos no adquirida");
                var path = store.AddFile($"{md.Listado}.csv", "text/csv; charset=utf-8", MicroDbCsv(store, md));
                return Json(new MicroDBDownloadResult { Control = Ok(), Url_MicroBase = $"{r.Root}/files/{path}" });
            });

            On("GET", "marketing/emailbasedatos", Auth.Required, r =>
            {
                var md = store.MicroDbs.Values.FirstOrDefault(m => m.Listado == r["idlistado"]);
                if (md == null)
                    return Error(400, "Base de datos no encontrada");
                if (!store.IsPaid(r.Known, md.Key))
                    return Error(406, "Base de datos no adquirida");
                var to = r["e"] ?? r.User.Email;
                var path = store.AddFile($"{md.Listado}.csv", "text/csv; charset=utf-8", MicroDbCsv(store, md));
                store.Outbox.Add(new Dictionary<string, string> { ["Para"] = to, ["Asunto"] = "Tu base de datos de empresas", ["Adjunto"] = $"{r.Root}/files/{path}" });
                return Json(new LogOutResult { Control = Ok($"Te hemos enviado la base de datos a {to}") });
            });

            // ---- billing stand-in ----
            On("GET", "sgc/infoconsumo", Auth.Optional, r =>
            {
                var product = ProductOf(r, out var error);
                if (product == null)
                    return error;
                var id = product.Id;
                if (product.Type == PurchaseType.MicroBD)
                {
                    var md = new MicroDb { Id = store.NextId("MDB"), Listado = store.NextId("L"), Key = product.Key, Box = product.Box, Cnae = product.Cnae };
                    store.MicroDbs[md.Id] = md;
                    id = md.Id;
                }
                return Json(new PurchaseInfoResult
                {
                    Control = Ok(),
                    Aviso_Consumo = new AvisoConsumoResult
                    {
                        Id = id,
                        Descripcion = new DescripcionResult { Titulo = product.Title, Descripcion = product.Lines.Select(l => new DescripcionItem { Texto = l }).ToList() },
                        Modalidades_Compra = new ModalidadesCompraResult { Modos = Modes(r, product) }
                    }
                });
            });

            On("GET", "sgc/referenciapago", Auth.Required, r =>
            {
                if (r.Known == null)
                    return Error(400, "Necesitas una cuenta registrada para comprar");
                var product = ProductOf(r, out var error);
                if (product == null)
                    return error;
                var pay = new Payment { Id = store.NextId("P"), User = r.Known, Key = product.Key, Concept = product.Concept, Amount = product.Price, Method = r["tp"], Contract = r["tc"] };
                store.Payments[pay.Id] = pay;
                // CyvoVik.XForms compares the gateway's return address as scheme://host/path, without the port.
                var host = $"{r.Http.Request.Scheme}://{r.Http.Request.Host.Host}";
                return Json(new PaymentReference
                {
                    Control = Ok(),
                    ReferenciaPago = new ReferenciaPago
                    {
                        IdPago = pay.Id, Banco = 1, Action = $"{r.Root}/pasarela/{pay.Id}", UrlOk = host + "/pasarela/ok", UrlKo = host + "/pasarela/ko",
                        Parameters = new List<PaymentReferenceParameter>
                        {
                            new PaymentReferenceParameter { Name = "IdPago", Value = pay.Id },
                            new PaymentReferenceParameter { Name = "Importe", Value = pay.Amount.ToString("0.00", Inv) },
                            new PaymentReferenceParameter { Name = "Concepto", Value = pay.Concept },
                            new PaymentReferenceParameter { Name = "Metodo", Value = pay.Method }
                        }
                    }
                });
            });

            On("GET", "sgc/verificacionpago", Auth.Optional, r =>
            {
                if (!store.Payments.TryGetValue(r["id_pago"] ?? "", out var pay) || r.User != null && pay.User != r.User)
                    return Error(400, "Pago no encontrado");
                return Json(new VerifyPaymentResult { Control = Ok(), VerificaPago = new VerificaPago { Banco = 1, EstadoPago = pay.State, ErrorBanco = pay.State == 2 ? 1 : 0 } });
            });

            // The gateway page (ReferenciaPago.Action) that CyvoVik.XForms auto-posts its form to. It never charges:
            // "Aceptar" and "Cancelar" lead to UrlOk and UrlKo, and the payment stays unpaid.
            app.MapMethods("/pasarela/{id}", new[] { "GET", "POST" }, (string id, HttpContext http) =>
            {
                lock (store.Gate)
                {
                    if (!store.Payments.TryGetValue(id, out var pay))
                        return Results.NotFound();
                    var root = $"{http.Request.Scheme}://{http.Request.Host}";
                    return Html("Pasarela de pago de pruebas",
                        $"<p>{WebUtility.HtmlEncode(pay.Concept)}: {pay.Amount.ToString("0.00", Es)} €</p><p>Esta pasarela no cobra: el pago queda pendiente.</p>" +
                        $"<p><a href=\"{root}/pasarela/ok?IdPago={pay.Id}\">Aceptar</a> <a href=\"{root}/pasarela/ko?IdPago={pay.Id}\">Cancelar</a></p>");
                }
            });
            app.MapGet("/pasarela/ok", () => Html("Operación terminada", "<p>El pago queda pendiente de confirmación.</p>"));
            app.MapGet("/pasarela/ko", (HttpContext http) =>
            {
                lock (store.Gate)
                    if (store.Payments.TryGetValue(http.Request.Query["IdPago"].ToString(), out var pay) && pay.State == 0)
                        pay.State = 2;
                return Html("Pago cancelado", "<p>No se ha realizado ningún cargo.</p>");
            });

            // ---- files it hands out: partner logos, report PDFs, micro-database CSVs ----
            app.MapGet("/files/{**path}", (string path) =>
            {
                lock (store.Gate)
                    return store.Files.TryGetValue(path ?? "", out var f) ? Results.Bytes(f.Value, f.Key) : Results.NotFound();
            });
            app.MapGet("/", () => Html("Servidor de pruebas de la API", "<p>Rutas bajo /api/app/v1/.</p>"));

            // ---- test-only endpoints: only tests call them, and only when started with --test-endpoints ----
            if (testEndpoints)
            {
                // Forget a session's ID_SESS (its RECONEC stays), as an expiry does.
                app.MapPost("/test/expire", (HttpContext http) =>
                {
                    lock (store.Gate)
                        return store.Expire(http.Request.Query["s"]) ? Results.Ok() : Results.NotFound();
                });
                // Mark a payment paid: the only way a payment becomes paid.
                app.MapPost("/test/pay", (HttpContext http) =>
                {
                    lock (store.Gate)
                    {
                        if (!store.Payments.TryGetValue(http.Request.Query["id_pago"].ToString(), out var pay))
                            return Results.NotFound();
                        pay.State = 1;
                        return Results.Ok();
                    }
                });
                // Publish a platform's current and minimum versions, as a release does.
                app.MapPost("/test/version", (HttpContext http) =>
                {
                    lock (store.Gate)
                    {
                        var v = store.Data.Versiones.First(x => x.Plataforma == http.Request.Query["plataforma"]);
                        v.Actual = http.Request.Query["actual"];
                        v.Minima = http.Request.Query["minima"];
                        return Results.Ok();
                    }
                });
                // The mails the server "sent" (password resets, reports, micro-databases).
                app.MapGet("/test/outbox", () =>
                {
                    lock (store.Gate)
                        return Json(store.Outbox.ToList());
                });
            }
        }
    }
}
