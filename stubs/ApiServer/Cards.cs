// Stand-in for the web API server's display trees: the VG groups (ValueGroup/Value, CyvoVik.XForms.Data.Interfaces' own
// classes) of company and officer cards and reports and of the account page, built from the data
// with the Tipo, Distribucion and Lint values CyvoVik.XForms' InfoBlocksBuilder renders. What needs a login
// or a purchase is sent as CAPADO, linked to the login (TO_LOGIN) or to the report (TO_INF_EMP/ADM).
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using CyvoVik.XForms.Data.Interfaces.Common.Model;
using CyvoVik.XForms.Data.Interfaces.GenericValueStructure;

namespace ApiServer
{
    public static class Cards
    {
        const string LOGIN_TEXT = "Regístrate gratis para verlo";
        const string LOGIN_TOAST = "Inicia sesión o crea una cuenta gratuita para ver este dato.";
        const string REPORT_TEXT = "Disponible en el informe";
        const string REPORT_TOAST = "Este dato forma parte del informe completo.";
        const int GUEST_POSITIONS = 2;

        static Value Txt(string literal, string valor, string tipo = "TXT") => new Value { Literal = literal, Tipo = tipo, Valor = valor };

        static Value Link(string literal, string valor, Lint lint, string key) =>
            new Value { Literal = literal, Tipo = "TXT", Valor = valor, Lint = lint, Lint_Key = key };

        static Value Restricted(string literal, string valor, Lint lint, string key, string toast) =>
            new Value { Literal = literal, Tipo = "CAPADO", Valor = valor, Lint = lint, Lint_Key = key, Toast = toast };

        static Value Editable(string literal, string code, string valor, string tipo = "TXT", string editable = "1") =>
            new Value { Literal = literal, Tipo = tipo, Code = code, Valor = valor, Editable = editable };

        static Value Chart(string literal, IEnumerable<YearRec> years, Func<YearRec, long> y) => new Value
        {
            Literal = literal, Tipo = "GRAFICO", Titulo_X = "Ejercicio", Titulo_Y = "Euros",
            Valores = years.Select(r => new ChartValuePoint { X = r.Anio.ToString(CultureInfo.InvariantCulture), Y = y(r).ToString(CultureInfo.InvariantCulture) }).ToList()
        };

        static ValueGroup Group(string literal, IEnumerable<Value> values, string layout = null, List<ValueGroup> children = null) =>
            new ValueGroup { Literal = literal, Distribucion = layout, Valores = new Values { Dato = values.Where(v => v != null).ToList(), AGRUPACION_N2 = children } };

        static string Date(string iso) => DateTime.ParseExact(iso, "yyyy-MM-dd", CultureInfo.InvariantCulture).ToString("dd/MM/yyyy", CultureInfo.InvariantCulture);

        static string Period(PositionRec p) => p.Vigente ? $"{p.Cargo} desde {Date(p.Desde)}" : $"{p.Cargo} ({Date(p.Desde)} - {Date(p.Hasta)})";

        static string Euros(long v) => v.ToString(CultureInfo.InvariantCulture);

        static string FormName(string forma) => forma == "SL" ? "Sociedad limitada" : forma == "SA" ? "Sociedad anónima" : "Empresario individual";

        /// <summary>Positions as links; a guest sees the first few and a CAPADO for the rest.</summary>
        static IEnumerable<Value> Positions(IList<Value> links, bool known, string key)
        {
            if (known || links.Count <= GUEST_POSITIONS) return links;
            return links.Take(GUEST_POSITIONS).Append(Restricted("Más cargos", $"{links.Count - GUEST_POSITIONS} más. {LOGIN_TEXT}", Lint.TO_LOGIN, key, LOGIN_TOAST));
        }

        /// <summary>ficha/empresa (report false) and informe/empresa (report true). user is null for a guest.</summary>
        public static List<ValueGroup> Company(Store store, CompanyRec c, UserRec user, bool paid, bool report)
        {
            var known = user != null;
            Value Guarded(Value v) => known ? v : Restricted(v.Literal, LOGIN_TEXT, Lint.TO_LOGIN, c.NIF, LOGIN_TOAST);
            // No key: CyvoVik.XForms' card reads a report link without a NIF as "this card's report".
            Value Bought(Value v) => paid ? v : known ? Restricted(v.Literal, REPORT_TEXT, Lint.TO_INF_EMP, null, REPORT_TOAST) : Guarded(v);
            var last = c.Ejercicios.LastOrDefault();
            var groups = new List<ValueGroup>
            {
                Group("Datos generales", new[]
                {
                    Txt("Denominación", c.Nombre),
                    Txt("NIF", c.NIF),
                    Txt("Forma jurídica", FormName(c.Forma)),
                    Txt(c.Autonomo ? "Inicio de actividad" : "Fecha de constitución", Date(c.Constitucion)),
                    c.DenominacionAnterior == null ? null : Txt("Denominación anterior", c.DenominacionAnterior),
                    new Value { Literal = "Domicilio", Tipo = "DIRECC", Valor = $"{c.Direccion}, {c.CP} {c.Localidad}",
                                Valor_2 = $"{c.Direccion}\n{c.CP} {c.Localidad} ({store.ProvinceName(c.Provincia)})" }
                }),
                Group("Actividad", new[] { Txt("CNAE", $"{c.Cnae} - {store.Sector(c)}"), Txt("Actividad", c.Actividad) }),
                Group("Contacto", new[]
                {
                    Guarded(Txt("Teléfono", c.Telefono, "TLF")),
                    Guarded(Txt("Correo electrónico", c.Email, "EMAIL")),
                    c.Web == null ? null : Guarded(Txt("Web", c.Web, "URL"))
                }),
                Group("Tamaño y datos económicos", new[]
                {
                    Txt("Ventas", store.Range(store.Data.RangosVentas, c.Ventas)?.Literal),
                    Txt("Empleados", store.Range(store.Data.RangosEmpleados, c.Empleados)?.Literal),
                    c.Autonomo ? null : Guarded(Txt("Capital social", Euros(c.Capital), "EUR")),
                    last == null ? null : Bought(Txt($"Ventas {last.Anio}", Euros(last.Ventas), "EUR")),
                    last == null ? null : Bought(Txt($"Resultado {last.Anio}", Euros(last.Resultado), "EUR"))
                })
            };
            var positions = store.PositionsIn(c.NIF);
            var current = positions.Where(p => p.Vigente).Select(p => Link(p.Nombre, Period(p), Lint.TO_FICHA_ADM, p.Nombre)).ToList();
            if (current.Count > 0)
                groups.Add(Group("Cargos vigentes", Positions(current, known, c.NIF)));
            if (!report)
                return groups;

            if (paid)
            {
                groups.Add(Group("Evolución", new Value[0], "slide", new List<ValueGroup>
                {
                    Group("Ventas", new[] { Chart("Ventas", c.Ejercicios, r => r.Ventas) }),
                    Group("Resultado", new[] { Chart("Resultado del ejercicio", c.Ejercicios, r => r.Resultado) })
                }));
                groups.Add(Group("Cuentas anuales", c.Ejercicios.SelectMany(r => new[]
                {
                    Txt($"Ventas {r.Anio}", Euros(r.Ventas), "EUR"), Txt($"Resultado {r.Anio}", Euros(r.Resultado), "EUR")
                })));
            }
            else
            {
                groups.Add(Group("Evolución", new[] { Bought(Txt("Ventas y resultados", null)) }));
            }
            var former = positions.Where(p => !p.Vigente).ToList();
            if (former.Count > 0)
                groups.Add(Group("Cargos históricos", paid
                    ? former.Select(p => Link(p.Nombre, Period(p), Lint.TO_FICHA_ADM, p.Nombre))
                    : new[] { Bought(Txt("Cargos históricos", $"{former.Count}")) }));
            return groups;
        }

        /// <summary>ficha/admin. user is null for a guest.</summary>
        public static List<ValueGroup> Admin(Store store, string name, List<PositionRec> positions, UserRec user, bool paid)
        {
            var known = user != null;
            var current = positions.Where(p => p.Vigente).ToList();
            var former = positions.Where(p => !p.Vigente).ToList();
            Value CompanyLink(PositionRec p) => Link(store.Company(p.NIF)?.Nombre ?? p.NIF, Period(p), Lint.TO_FICHA_EMP, p.NIF);
            var companies = positions.Select(p => p.NIF).Distinct().Count().ToString(CultureInfo.InvariantCulture);
            var groups = new List<ValueGroup>
            {
                Group("Directivo", new[]
                {
                    Txt("Nombre", name),
                    Txt("Cargos vigentes", current.Count.ToString(CultureInfo.InvariantCulture), "NUM"),
                    known ? Txt("Empresas relacionadas", companies, "NUM") : Restricted("Empresas relacionadas", LOGIN_TEXT, Lint.TO_LOGIN, name, LOGIN_TOAST)
                })
            };
            if (current.Count > 0)
                groups.Add(Group("Cargos vigentes", Positions(current.Select(CompanyLink).ToList(), known, name)));
            if (former.Count > 0)
                groups.Add(Group("Cargos históricos", paid ? former.Select(CompanyLink)
                    : new[] { known
                        ? Restricted("Cargos históricos", $"{former.Count}. {REPORT_TEXT}", Lint.TO_INF_ADM, name, REPORT_TOAST)
                        : Restricted("Cargos históricos", LOGIN_TEXT, Lint.TO_LOGIN, name, LOGIN_TOAST) }));
            return groups;
        }

        /// <summary>usuario/datos: editable personal data, the password change and, for a customer, billing data.</summary>
        public static List<ValueGroup> Account(Store store, UserRec u)
        {
            var groups = new List<ValueGroup>
            {
                Group("Datos personales", new[]
                {
                    Editable("Nombre", "NOMBRE", u.Nombre), Editable("Apellidos", "APELL", u.Apellidos),
                    Editable("Correo electrónico", "EMAIL", u.Email), Editable("Teléfono", "TEL", u.Telefono),
                    Editable("NIF", "CIF", u.NIF)
                }),
                Group("Cambiar contraseña", new[]
                {
                    Editable("Contraseña actual", "PASS_ACT", null, "PASS"), Editable("Nueva contraseña", "PASS_NEW", null, "PASS")
                })
            };
            groups[0].Action = new WSAction { Texto_Boton = "Guardar cambios", Tipo = "DATOS" };
            groups[1].Action = new WSAction { Texto_Boton = "Cambiar contraseña", Tipo = "PASS" };
            if (u.Tipo == "0")
                groups.Add(Group("Datos de facturación", new[]
                {
                    Txt("Empresa", u.Empresa), Txt("Dirección", u.Direccion), Txt("Localidad", u.Localidad), Txt("Código postal", u.CP),
                    Txt("Provincia", store.ProvinceName(u.Provincia) ?? u.Provincia),
                    Txt("País", store.Data.Paises.FirstOrDefault(p => p.Codigo == u.Pais)?.Literal ?? u.Pais)
                }));
            return groups;
        }
    }
}
