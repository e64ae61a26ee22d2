/*
 * Turns a ValueGroup tree from data into a tree of InfoGroup and InfoBlock view models. Build
 * creates a fresh InternalBuilder, whose deepLevel counter tracks nesting and becomes each group's
 * Level. Groups with a layout become carousel, list or horizontal-scroll groups, groups without
 * one become TitledInfoGroup, and a group whose layout throws UnrecognizedLayoutException falls
 * back to the plain form. Each group's own values become blocks through ConvertTagInfo, which
 * tries the static type checks in a fixed order and takes the first match. An intro label, an
 * action block bound to the data inputs and a password visibility controller are then added around
 * those blocks.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using CyvoVik.XForms.Data.Interfaces.GenericValueStructure;
using Xamarin.Forms;

namespace CyvoVik.XForms.ViewModels.InfoBlocks
{
    /// <summary>
    /// A builder for a Info Block structure.
    /// </summary>
    public class InfoBlocksBuilder
    {
        /// <summary>
        /// Builds a info block structure from a supplied group.
        /// </summary>
        /// <returns>The result.</returns>
        /// <param name="group">info structure.</param>
        public static InfoGroup Build(ValueGroup group)
        {
            // A new InternalBuilder per call means deepLevel starts at zero each time, so no
            // nesting state carries over between builds.
            var builder = new InternalBuilder();
            return builder.Build(group);
        }

        #region Value type discriminators

        /// <summary>
        /// Every check below compares Tipo with current-culture, case-insensitive rules, and a null
        /// Tipo matches no type. A person is a TXT value with a nonzero Lint.
        /// </summary>
        public static bool IsPersonBlock(Value valueTag)
        {
            return TYPE_TEXT.Equals(valueTag.Tipo, StringComparison.CurrentCultureIgnoreCase) && valueTag.Lint != 0;
        }

        public static bool IsRestrictedBlock(Value valueTag)
        {
            return TYPE_RESTRICTED.Equals(valueTag.Tipo, StringComparison.CurrentCultureIgnoreCase);
        }

        public static bool IsTextBlock(Value valueTag)
        {
            return TYPE_TEXT.Equals(valueTag.Tipo, StringComparison.CurrentCultureIgnoreCase);
        }

        public static bool IsPasswordBlock(Value valueTag)
        {
            return TYPE_PASS.Equals(valueTag.Tipo, StringComparison.CurrentCultureIgnoreCase);
        }

        public static bool IsNumericBlock(Value valueTag)
        {
            return TYPE_NUM.Equals(valueTag.Tipo, StringComparison.CurrentCultureIgnoreCase);
        }

        public static bool IsEmailBlock(Value valueTag)
        {
            return TYPE_EMAIL.Equals(valueTag.Tipo, StringComparison.CurrentCultureIgnoreCase);
        }

        public static bool IsPhoneBlock(Value valueTag)
        {
            return TYPE_PHONE.Equals(valueTag.Tipo, StringComparison.CurrentCultureIgnoreCase);
        }

        public static bool IsUrlBlock(Value valueTag)
        {
            return TYPE_URL.Equals(valueTag.Tipo, StringComparison.CurrentCultureIgnoreCase);
        }

        public static bool IsAddressBlock(Value valueTag)
        {
            return TYPE_ADDRESS.Equals(valueTag.Tipo, StringComparison.CurrentCultureIgnoreCase);
        }

        public static bool IsFaxBlock(Value valueTag)
        {
            return TYPE_FAX.Equals(valueTag.Tipo, StringComparison.CurrentCultureIgnoreCase);
        }

        public static bool IsChartBlock(Value valueTag)
        {
            return TYPE_CHART.Equals(valueTag.Tipo, StringComparison.CurrentCultureIgnoreCase);
        }

        public static bool IsMoneyInfo(Value valueTag)
        {
            return TYPE_MONEY.Equals(valueTag.Tipo, StringComparison.CurrentCultureIgnoreCase);
        }

        /// <summary>
        /// Any TXT value with a non-blank Id_Icono counts as an icon, so this overlaps with the
        /// person and plain-text checks; the order in ConvertTagInfo decides which one wins.
        /// </summary>
        public static bool IsIconInfo(Value valueTag)
        {
            return TYPE_TEXT.Equals(valueTag.Tipo, StringComparison.CurrentCultureIgnoreCase) && !string.IsNullOrWhiteSpace(valueTag.Id_Icono);
        }

        public static bool IsIconControl(Value valueTag)
        {
            return valueTag.IsIconControl;
        }

        public static bool IsListItemControl(Value valueTag)
        {
            return valueTag.IsListItemControl;
        }

        public static bool IsTrapezoidFinancial(Value valueTag)
        {
            // A trapezoid needs an icon TXT value whose FinancialType is ACTIVO_PASIVO. No subtitle is
            // required.
            return IsIconInfo(valueTag) && valueTag.FinancialType == FinancialEnum.ACTIVO_PASIVO;
        }

        /// <summary>
        /// Needs an icon value with Valor2 or Valor_2 filled and a FinancialType of
        /// VENTAS_RESULTADOS or RATIOS; anything else returns false.
        /// </summary>
        public static bool IsIconFinancial(Value valueTag)
        {
            if (IsIconInfo(valueTag) && 
			    (!string.IsNullOrWhiteSpace(valueTag.Valor2) 
			     || !string.IsNullOrWhiteSpace(valueTag.Valor_2)))
            {
                return valueTag.FinancialType == FinancialEnum.VENTAS_RESULTADOS 
                           || valueTag.FinancialType == FinancialEnum.RATIOS;
            }
            return false;
        }

        /// <summary>
        /// Adds a non-null dato_grafico to IsIconFinancial, so every match here also matches
        /// IsIconFinancial.
        /// </summary>
        public static bool IsIconFinancialSubtitle(Value valueTag)
        {
            return IsIconFinancial(valueTag) && valueTag.dato_grafico != null;
        }

        /// <summary>
        /// Only Valor_2 counts here; a value with just Valor2 filled does not match.
        /// </summary>
        public static bool IsIconInfoWithSubtitle(Value valueTag)
        {
            return IsIconInfo(valueTag) && !string.IsNullOrWhiteSpace(valueTag.Valor_2);
        }

        #endregion

        /// <summary>
        /// SCROLL_NAME and LIST_NAME are compared with a group's lowercased Distribucion in
        /// AppendSimpleDataBlocks.
        /// </summary>
        const string SCROLL_NAME = "scroll";
        const string LIST_NAME = "stack";
        const string ESCALA_NAME = "escala";

        /// <summary>
        /// Type codes are matched against Value.Tipo; TYPE_PURCHASE is instead compared with Valor2
        /// to mark buy buttons.
        /// </summary>
        public const string TYPE_TEXT = "TXT";
        public const string TYPE_NUM = "NUM";
        public const string TYPE_PHONE = "TLF";
        public const string TYPE_EMAIL = "EMAIL";
        public const string TYPE_URL = "URL";
        public const string TYPE_RESTRICTED = "CAPADO";
        public const string TYPE_CHART = "GRAFICO";
        public const string TYPE_ADDRESS = "DIRECC";
        public const string TYPE_FAX = "FAX";
        public const string TYPE_MONEY = "EUR";
        public const string TYPE_PASS = "PASS";
        public const string TYPE_PURCHASE = "COMPRA";

        /// <summary>
        /// Base block conversion on Plot charts.
        /// </summary>
        /// <returns>The plot.</returns>
        /// <param name="value">Value.</param>
        static AreaChartInfo ConvertPlot(Value value)
        {
            // The nested axis initializers set Title on the configs the AreaChartInfo constructor
            // already created instead of replacing them. Points holds the parsed pairs, while
            // Valores keeps the raw list.
            var areaChartInfo = new AreaChartInfo
            {
                ChartTitle = value.Literal,
                Type = ChartType.AREA,
                XAxisConfig = { Title = value.Titulo_X },
                YAxisConfig = { Title = value.Titulo_Y },
                Points = GetValidChartPoints(value.Valores),
                Valores = value.Valores,
            };

            return areaChartInfo;
        }

        /// <summary>
        /// Pairs each point's ParsedX and ParsedY by index, stopping at the shorter array; three
        /// input points yield three Points in input order.
        /// </summary>
        static IList<Point> GetValidChartPoints(IList<ChartValuePoint> values)
        {
	        var result = new List<Point>();
            var xValues = values.Select(point => point.ParsedX).ToArray();
            var yValues = values.Select(point => point.ParsedY).ToArray();

            var minValue = GetMinValue(xValues, yValues);

            for (var i = 0; i < minValue; i++)
            {
                result.Add(new Point(xValues[i], yValues[i]));
            }

            return result;
        }

        /// <summary>
        /// Returns the smaller length; on a tie it returns the X length, which is the same number.
        /// </summary>
        static int GetMinValue(double[] xValues, double[] yValues)
        {
            return xValues.Length <= yValues.Length 
                ? xValues.Length : 
                yValues.Length;
        }

        /// <summary>
        /// Inner builder.
        /// </summary>
        class InternalBuilder
        {
            /// <summary>
            /// Nesting counter, raised on entry to BuildInfoGroup and BuildGroupWithLayout and
            /// lowered on exit, and read as the Level of each group created. A top-level group
            /// without a layout gets Level 1 and its child layout groups get Level 2. A top-level
            /// layout group gets Level 2, because both methods raise the counter.
            /// </summary>
            private int deepLevel;

            /// <summary>
            /// Layout groups get their data blocks in BuildGroupWithLayout or in BuildInfoGroup's
            /// fallback, so blocks are appended here only for groups without a layout, and each
            /// group gets its blocks once.
            /// </summary>
            public InfoGroup Build(ValueGroup group)
            {
                InfoGroup infoGroup = BuildInfoGroup(group);

                if (!group.HasLayout)
                {
                    AppendSimpleDataBlocks(infoGroup, group);
                }

                return infoGroup;
            }

            private InfoGroup BuildInfoGroup(ValueGroup group)
            {
                deepLevel++;
                InfoGroup infoGroup = null;

                try
                {
                    // Whether or not it has child groups, a group with a layout is built by
                    // BuildGroupWithLayout.
                    if (group.HasLayout && group.HasGroups)
                    {
                        infoGroup = BuildGroupWithLayout(group);
                    }
                    else if (group.HasLayout)
                    {
                        infoGroup = BuildGroupWithLayout(group);
                    }
                    else
                    {
                        infoGroup = BuildGroupWithoutLayout(group);
                        // Children of a group without a layout are all built directly as layout
                        // groups. If any of them throws UnrecognizedLayoutException, control jumps
                        // to the catch and this whole group is rebuilt.
                        foreach (var childGroup in group?.Valores?.Agrupacion ?? new List<ValueGroup>())
                        {
                            var layoutGroup = BuildGroupWithLayout(childGroup);
                            infoGroup.InfoElements.Add(layoutGroup);
                        }
                    }
                }
                catch (UnrecognizedLayoutException)
                {
                    // Fallback: the partly built group is dropped and rebuilt as a plain titled
                    // group, and each child goes through the full Build so it can fall back on its
                    // own. When the layout lookup throws, BuildGroupWithLayout skips its own
                    // decrement; this decrement offsets it before the rebuild.
                    deepLevel--; infoGroup = BuildGroupWithoutLayout(group);
                    foreach (var childGroup in group?.Valores?.Agrupacion ?? new List<ValueGroup>())
                    {
                        infoGroup.InfoElements.Add(Build(childGroup));
                    }
                    // Layout groups get their blocks here; Build appends them for groups without a
                    // layout after this method returns, so none are added twice.
                    if (group.HasLayout)
                    {
                        AppendSimpleDataBlocks(infoGroup, group);
                    }
                    deepLevel++;
                }
                deepLevel--;
                return infoGroup;
            }

            /// <summary>
            /// Places a group's own values as blocks ahead of any child groups already in
            /// InfoElements. It then puts an optional intro label at the very top, an optional
            /// action block at the end and a password controller after the last password field.
            /// </summary>
            private void AppendSimpleDataBlocks(InfoGroup infoGroup, ValueGroup group)
            {
                var isCarruselLike = group?.Distribucion?.ToLower() == SCROLL_NAME;
                var isListView = group?.Distribucion?.ToLower() == LIST_NAME;

                var dataTags = group?.Valores?.ParsedData ?? new List<Value>();
                // Going from last to first and inserting each block at index 0 keeps the original
                // order. Values A and B with child group G already added give A, B, G, and a value
                // that yields several blocks keeps their order too.
                foreach (var valueTag in dataTags.Reverse())
                {
                    // In scroll or stack distributions every value is flagged as an icon control.
                    // This changes the Value object itself, and the flag only matters if no
                    // earlier check in ConvertTagInfo matches.
                    if (isCarruselLike || isListView)
                    {
                        valueTag.IsIconControl = true;
                    }

                    var block = ConvertTagInfo(valueTag);
                    // ConvertTagInfo returns null for an unknown type, so such values add nothing.
                    if (block != null)
                    {
                        foreach (var info in block.Reverse())
                        {
                            infoGroup.InfoElements.Insert(0, info);
                        }
                    }
                }

                // Inserted after the data blocks, so the intro label ends up first in the group.
                if (!string.IsNullOrEmpty(group.Introduccion))
                {
                    infoGroup.InfoElements.Insert(0, new LabelBlock { Name = group.Introduccion });
                }

                // The controller binds only elements held directly in this group's list that take
                // data input, such as editable text and password blocks. The action block is added
                // last.
                if (group.Action != null)
                {
                    var action = new ActionBlock() { Name = group.Action.Texto_Boton, Type = group.Action.Tipo };
                    var supportedController = new DataInputController();
                    foreach (var infoElement in infoGroup.InfoElements)
                    {
                        if (infoElement is ISupportDataInput)
                        {
                            supportedController.Bind((ISupportDataInput)infoElement);
                        }
                    }
                    action.Controller = supportedController;
                    infoGroup.InfoElements.Add(action);
                }

                // Runs after the action block is added. passwordPosition ends at the index of the
                // last PasswordInfo, and every PasswordInfo is bound to one shared controller. For
                // label, P1, text, P2, action, the controller goes in at index 4, between P2 and
                // the action.
                int passwordPosition = -1;
                var passwordEntries = new PasswordEntriesController();
                for (var i = 0; i < infoGroup.InfoElements.Count; i++)
                {
                    var infoElement = infoGroup.InfoElements[i];
                    if (infoElement is PasswordInfo)
                    {
                        passwordPosition = i;
                        passwordEntries.Bind((IPasswordDataInput)infoElement);
                    }
                }
                if (passwordPosition > -1)
                {
                    infoGroup.InfoElements.Insert(passwordPosition + 1, passwordEntries);
                }
            }

            /// <summary>
            /// Always returns a TitledInfoGroup; GroupText is set from Literal only when the group
            /// has a title and stays null otherwise.
            /// </summary>
            private InfoGroup BuildGroupWithoutLayout(ValueGroup group)
            {
                TitledInfoGroup infoGroup;
                if (group.HasTitle)
                {
                    infoGroup = new TitledInfoGroup()
                    {
                        GroupText = group.Literal,
                        Level = deepLevel,
                        Help = group.Ayuda
                    };
                }
                else
                {
                    infoGroup = new TitledInfoGroup
                    {
                        Level = deepLevel,
                        Help = group.Ayuda
                    };
                }
                return infoGroup;
            }

            /// <summary>
            /// deepLevel is raised before the layout lookup, so this group and everything built
            /// beneath it sit one level deeper.
            /// </summary>
            private InfoGroup BuildGroupWithLayout(ValueGroup group)
            {
                deepLevel++;

                InfoGroup infoGroup;
                // Only carousel, list block and horizontal scroll are mapped. Any other LayoutType
                // throws NotImplementedException, which, unlike UnrecognizedLayoutException, the
                // catch in BuildInfoGroup does not handle.
                var layoutType = LayoutDistributionsConstants.GetLayout(group.Distribucion);
                if (layoutType == LayoutType.CAROUSEL)
                {
                    infoGroup = new CarouselSlideInfoGroup
                    {
                        GroupText = group.Literal,
                        Level = deepLevel,
                        Help = group.Ayuda
                    };
                }
                else if (layoutType == LayoutType.LIST_BLOCK)
                {
                    infoGroup = new ListInfoGroup()
                    {
                        GroupText = group.Literal,
                        Level = deepLevel,
                        Help = group.Ayuda
                    };
                }
                else if (layoutType == LayoutType.HORIZONTAL_SCROLL)
                {
                    infoGroup = new HorizontalSlideInfoGroup()
                    {
                        GroupText = group.Literal,
                        Level = deepLevel,
                        Help = group.Ayuda
                    };
                }
                else
                {
                    throw new System.NotImplementedException("¿Introduced a new constant and forgot to map it to a view element?");
                }

                // Child groups go through the full Build, so each one can have its own layout or
                // fall back; null results are skipped.
                foreach (var childGroup in group?.Valores?.Agrupacion ?? new List<ValueGroup>())
                {
                    var slideView = Build(childGroup);
                    if (slideView != null)
                        infoGroup.InfoElements.Add(slideView);
                }

                // Children are added first and AppendSimpleDataBlocks inserts the data blocks in
                // front of them, so the values show before the child groups.
                AppendSimpleDataBlocks(infoGroup, group);
                deepLevel--;
                return infoGroup;
            }

            /// <summary>
            /// Checks run in a fixed order and the first match wins, so the order decides which
            /// block a value becomes; money values are changed in place on the Value.
            /// </summary>
            private IEnumerable<InfoBlock> ConvertTagInfo(Value value)
            {
                const string PASSWORD_CODE = "PASS_ACT";
                // Money values are rewritten as TXT with Valor formatted as euros. They then go
                // through the checks below as text, or as a person or icon when those fields are
                // set.
                if (IsMoneyInfo(value))
                {
                    value.Tipo = TYPE_TEXT;
                    value.Valor = Utils.NumericFormatter.FormatEuros(value.Valor);
                }

                // Editable is a string flag: "1" makes the field editable, "0" shows it read-only,
                // and any other value means it is not an edit block.
                var isEditable = "1".Equals(value.Editable);
                // An edit-block TXT value becomes an EditTextInfo unless its Code is PASS_ACT, in
                // which case the next check makes it a password field.
                if (IsEditBlock(value) &&
                    IsTextBlock(value) && !value.Code.Equals(PASSWORD_CODE, StringComparison.CurrentCultureIgnoreCase))
                {
                    return new[] { new EditTextInfo { Name = value.Literal, Text = value.Valor, Editable = isEditable, DataInputCode = value.Code } };
                }

                if (IsEditBlock(value) &&
                    (IsPasswordBlock(value) || value.Code.Equals(PASSWORD_CODE, StringComparison.CurrentCultureIgnoreCase)))
                {
                    return new[] { new PasswordInfo { Name = value.Literal, Editable = isEditable, DataInputCode = value.Code, IsPaswordEnabled = true } };
                }

                // Editable text was handled above, so only TXT values that are not edit blocks and
                // have a nonzero Lint become people here.
                if (IsPersonBlock(value))
                {
                    return new[] { new PersonInfo { Name = value.Literal, Title = value.Valor, RedirectTo = value.Lint, RedirectKey = value.Lint_Key }
                    };
                }
                // Covers icons with a Valor_2 subtitle that are neither trapezoid nor financial;
                // financial ones go to the more specific branches below, where the subtitle falls
                // back from Valor_2 to Valor2.
                if (IsIconInfoWithSubtitle(value) && !IsTrapezoidFinancial(value) && !IsIconFinancial(value))
                {
                    return new[] { new IconWithSubtitleInfo {Icon = IconImageRecognizer.Recognize(value.Id_Icono), Name = value.Literal, Text = value.Valor, Subtitle = value.Valor_2} };
                }
                if (IsTrapezoidFinancial(value))
                {
                    return new[] { new IconTrapezoidInfo {Icon = IconImageRecognizer.Recognize(value.Id_Icono), Name = value.Literal, Text = value.Valor, Subtitle = !string.IsNullOrEmpty(value.Valor_2) ? value.Valor_2 : value.Valor2 } };
                }
                // Checked before IsIconFinancial because every match here also matches that check.
                if (IsIconFinancialSubtitle(value))
                {
                    return new[] { new IconFinancialSubtitleInfo {Icon = IconImageRecognizer.Recognize(value.Id_Icono), Name = value.Literal, Text = value.Valor, dato_grafico = value.dato_grafico, Subtitle = !string.IsNullOrEmpty(value.Valor_2) ? value.Valor_2 : value.Valor2} };
                }
                if (IsIconFinancial(value))
                {
                    return new[] { new IconFinancialInfo {Icon = IconImageRecognizer.Recognize(value.Id_Icono), Name = value.Literal, Text = value.Valor, Subtitle = !string.IsNullOrEmpty(value.Valor_2) ? value.Valor_2 : value.Valor2} };
                }
                if (IsIconInfoWithSubtitle(value))
                {
                    return new[] { new IconWithSubtitleInfo {Icon = IconImageRecognizer.Recognize(value.Id_Icono), Name = value.Literal, Text = value.Valor, Subtitle = !string.IsNullOrEmpty(value.Valor_2) ? value.Valor_2 : value.Valor2} };
                }
                // Password-type values that are not edit blocks still become PasswordInfo, with
                // Editable false.
                if (IsPasswordBlock(value))
                {
                    return new[] { new PasswordInfo { Name = value.Literal, Editable = isEditable, DataInputCode = value.Code, IsPaswordEnabled = true } };
                }
                // A Valor2 equal to COMPRA marks a buy button and blanks the subtitle; any other
                // Valor2 becomes the subtitle.
                if (IsListItemControl(value))
                {
                    return new[] { new ScrollIconInfo {
							Icono = IconImageRecognizer.Recognize(value.Id_Icono),
							Name = value.Literal,
							Parametro = value.Parametro,
							Texto = value.Valor,
							IsBuyButton = value.Valor2 == TYPE_PURCHASE,
							Subtitulo = value.Valor2 == TYPE_PURCHASE ? "" : value.Valor2
						}
                    };
                }
                // Reached by values flagged in scroll or stack groups once no earlier check has
                // matched; they get the same ScrollIconInfo as list items.
                if (IsIconControl(value))
                {
                    return new[] { new ScrollIconInfo {
							Icono = IconImageRecognizer.Recognize(value.Id_Icono),
							Name = value.Literal,
							Parametro = value.Parametro,
							Texto = value.Valor,
							IsBuyButton = value.Valor2 == TYPE_PURCHASE,
							Subtitulo = value.Valor2 == TYPE_PURCHASE ? "" : value.Valor2
						}
                    };
                }
                if (IsIconInfo(value))
                {
                    return new[] { new IconInfo {Icon = IconImageRecognizer.Recognize(value.Id_Icono), Name = value.Literal, Text = value.Valor} };
                }
                // Fax and numeric values are shown as plain text blocks.
                if (IsTextBlock(value) || IsFaxBlock(value))
                {
                    return new[] { new TextInfo { Name = value.Literal, Text = value.Valor } };
                }
                if (IsNumericBlock(value))
                {
                    return new[] { new TextInfo { Name = value.Literal, Text = value.Valor } };
                }
                if (IsRestrictedBlock(value))
                {
                    return new[] { new RestrictedInfo { Name = value.Literal, Text = value.Valor, RedirectKey = value.Lint_Key, RedirectTo = value.Lint, Toast = value.Toast } };
                }

                // Valor may hold several links separated by semicolons, and each becomes its own
                // UrlInfo with the same Name while empty parts are dropped. "a;;b" gives two
                // blocks, and an empty or null Valor gives an empty list instead of null.
                if (IsUrlBlock(value))
                {
                    var infoBlocks = new List<UrlInfo>();

                    if (!string.IsNullOrEmpty(value.Valor))
                    {
                        foreach (var url in value.Valor.Split(new string[] { ";" }, System.StringSplitOptions.RemoveEmptyEntries))
                        {
                            infoBlocks.Add(new UrlInfo { Name = value.Literal, Url = url });
                        }
                    }

                    return infoBlocks;
                }

                if (IsAddressBlock(value))
                {
                    // Url always takes Valor, while the shown Address prefers Valor_2 and falls
                    // back to Valor.
                    return new[] { new AddressInfo { Name = value.Literal, Url = value.Valor, Address = !string.IsNullOrEmpty(value.Valor_2) ? value.Valor_2 : value.Valor } };
                }

                if (IsPhoneBlock(value))
                {
                    return new[] { new PhoneInfo { Name = value.Literal, PhoneNumber = value.Valor } };
                }

                if (IsEmailBlock(value))
                {
                    return new[] { new EmailInfo { Name = value.Literal, Email = value.Valor } };
                }

                if (IsChartBlock(value))
                {
                    return new[] { ConvertPlot(value) };
                }

                // No type matched; the caller treats null as no blocks.
                return null;
            }

            /// <summary>
            /// True only for the exact strings "1" and "0"; null or any other value is not an edit
            /// block.
            /// </summary>
            private static bool IsEditBlock(Value value)
            {
                return "1".Equals(value.Editable) || "0".Equals(value.Editable);
            }
        }
    }
}
