// Stand-in : remplace SpreadsheetGear 2012 (bibliothèque commerciale introuvable) au-dessus de ClosedXML 0.105.1.
// Ce fichier porte les règles de saisie (texte → nombre, date, formule), l'affichage et les adresses A1.
using System;
using System.Globalization;
using System.Text;
using ClosedXML.Excel;
using ClosedXML.Parser;

namespace SpreadsheetGear
{
    internal static class Saisie
    {
        #region Ecriture

        /// <summary>
        /// Value = objet. Une chaîne qui se lit entièrement comme un nombre dans la culture du classeur et sans zéro
        /// de tête (hors « 0,… ») devient un nombre ; toute autre chaîne (codes « 01 », FINESS) reste du texte.
        /// </summary>
        internal static void EcrireValeur(IXLCell cell, object valeur, CultureInfo culture)
        {
            double d;
            if (valeur == null || valeur is DBNull) cell.Value = Blank.Value;
            else if (valeur is string s) cell.Value = LireNombre(s, culture, out d) ? (XLCellValue)d : s;
            else if (valeur is bool b) cell.Value = b;
            else if (valeur is DateTime dt) cell.Value = dt;
            else if (valeur is XLError err) cell.Value = err;
            else if (valeur is IConvertible && !(valeur is char)) cell.Value = Convert.ToDouble(valeur, CultureInfo.InvariantCulture);
            else EcrireValeur(cell, valeur.ToString(), culture);
        }

        /// <summary>
        /// Saisie comme au clavier (setters Formula / FormulaR1C1) : « =… » est une formule, sinon nombre, pourcentage
        /// ou date dans la culture, sinon texte ; une cellule au format Texte garde le texte tel quel.
        /// </summary>
        internal static void EcrireEntree(IXLCell cell, string entree, bool r1c1, CultureInfo culture)
        {
            entree = entree ?? "";
            double d;
            DateTime dt;
            if (entree.Length > 1 && entree[0] == '=')
            {
                // Formule refusée avant toute écriture si elle ne se lit pas (syntaxe anglaise, séparateur « , »)
                string formule = entree.Substring(1);
                try
                {
                    if (r1c1) FormulaConverter.ToA1(formule, cell.Address.RowNumber, cell.Address.ColumnNumber);
                    else FormulaConverter.ToR1C1(formule, cell.Address.RowNumber, cell.Address.ColumnNumber);
                }
                catch (Exception e)
                {
                    throw new ArgumentException("Formule invalide : " + entree + " (" + e.Message + ")", e);
                }
                if (r1c1) cell.FormulaR1C1 = formule;
                else cell.FormulaA1 = formule;
            }
            else if (entree.Length == 0) cell.Value = Blank.Value;
            else if (TypeFormat(cell) == NumberFormatType.Text) cell.Value = entree;
            else if (entree[0] == '\'') cell.Value = entree.Substring(1);
            else if (LireNombre(entree, culture, out d)) cell.Value = d;
            else if (entree.EndsWith("%") && LireNombre(entree.TrimEnd('%', ' ', '\u00a0', '\u202f'), culture, out d))
            {
                cell.Value = d / 100;
                if (TypeFormat(cell) == NumberFormatType.General) cell.Style.NumberFormat.NumberFormatId = d == Math.Floor(d) ? 9 : 10;
            }
            else if (DateTime.TryParseExact(entree, new[] { culture.DateTimeFormat.ShortDatePattern, "d/M/yyyy", "d/M/yy" }, culture, DateTimeStyles.None, out dt))
                cell.Value = dt;
            else cell.Value = entree;
        }

        internal static bool LireNombre(string s, CultureInfo culture, out double d)
        {
            d = 0;
            string t = s.Trim();
            if (t.Length == 0 || !double.TryParse(t, NumberStyles.Float, culture, out d)) return false;
            string chiffres = t.TrimStart('-', '+');
            // zéro de tête interdit sauf « 0 » seul ou « 0, … »
            return !(chiffres.Length > 1 && chiffres[0] == '0' && char.IsDigit(chiffres[1]));
        }

        #endregion

        #region Lecture

        /// <summary>Valeur SG : null, double (nombres et dates), string, bool ou XLError.</summary>
        internal static object LireValeur(IXLCell cell)
        {
            XLCellValue v = ValeurCalculee(cell);
            switch (v.Type)
            {
                case XLDataType.Blank: return null;
                case XLDataType.Boolean: return v.GetBoolean();
                case XLDataType.Number: return v.GetNumber();
                case XLDataType.Text: return v.GetText();
                case XLDataType.Error: return v.GetError();
                default: return v.GetUnifiedNumber();
            }
        }

        /// <summary>Valeur à jour (les formules sont recalculées à la lecture) ; en cas d'échec, la valeur en cache.</summary>
        internal static XLCellValue ValeurCalculee(IXLCell cell)
        {
            try { return cell.Value; }
            catch (Exception) { return cell.CachedValue; }
        }

        /// <summary>Texte affiché : format de nombre de la cellule appliqué dans la culture de l'ensemble.</summary>
        internal static string Texte(IXLCell cell, CultureInfo culture)
        {
            XLCellValue v = ValeurCalculee(cell);
            if (v.IsBlank) return "";
            if (v.IsError) return ErreurTexte(v.GetError());
            if (v.IsBoolean) return v.GetBoolean() ? "VRAI" : "FAUX";
            // Formats de date intégrés 14 et 22 : date courte de la culture (ExcelNumberFormat les donne à l'américaine)
            int id = cell.Style.NumberFormat.NumberFormatId;
            if (v.IsUnifiedNumber && string.IsNullOrEmpty(cell.Style.NumberFormat.Format) && (id == 14 || id == 22))
                return DateTime.FromOADate(v.GetUnifiedNumber()).ToString(id == 14 ? "d" : "g", culture);
            try { return cell.GetFormattedString(culture) ?? ""; }
            catch (Exception) { return v.ToString(culture); }
        }

        /// <summary>Formule avec « = », ou texte de la constante (comme le montre la barre de formule).</summary>
        internal static string Entree(IXLCell cell, bool r1c1, CultureInfo culture)
        {
            if (cell.HasFormula) return "=" + (r1c1 ? cell.FormulaR1C1 : cell.FormulaA1);
            XLCellValue v = cell.Value;
            switch (v.Type)
            {
                case XLDataType.Blank: return "";
                case XLDataType.Text: return v.GetText();
                case XLDataType.Boolean: return v.GetBoolean() ? "TRUE" : "FALSE";
                case XLDataType.Error: return ErreurTexte(v.GetError());
                case XLDataType.DateTime: return v.GetDateTime().ToString(v.GetDateTime().TimeOfDay == TimeSpan.Zero ? "d" : "g", culture);
                case XLDataType.Number:
                    double d = v.GetNumber();
                    return TypeFormat(cell) == NumberFormatType.Percent ? (d * 100).ToString("G15", culture) + "%" : d.ToString("G15", culture);
                default: return v.ToString(culture);
            }
        }

        internal static string ErreurTexte(XLError e)
        {
            switch (e)
            {
                case XLError.NullValue: return "#NULL!";
                case XLError.DivisionByZero: return "#DIV/0!";
                case XLError.IncompatibleValue: return "#VALUE!";
                case XLError.CellReference: return "#REF!";
                case XLError.NameNotRecognized: return "#NAME?";
                case XLError.NumberInvalid: return "#NUM!";
                default: return "#N/A";
            }
        }

        /// <summary>Type du format de nombre : formats intégrés par numéro, formats personnalisés par leurs jetons.</summary>
        internal static NumberFormatType TypeFormat(IXLCell cell)
        {
            IXLNumberFormat nf = cell.Style.NumberFormat;
            string f = nf.Format;
            if (string.IsNullOrEmpty(f))
            {
                int id = nf.NumberFormatId;
                if (id == 0) return NumberFormatType.General;
                if (id == 9 || id == 10) return NumberFormatType.Percent;
                if (id >= 14 && id <= 17) return NumberFormatType.Date;
                if (id == 22) return NumberFormatType.DateTime;
                if ((id >= 18 && id <= 21) || (id >= 45 && id <= 47)) return NumberFormatType.Time;
                if (id == 11 || id == 48) return NumberFormatType.Scientific;
                if (id == 12 || id == 13) return NumberFormatType.Fraction;
                if ((id >= 5 && id <= 8) || (id >= 37 && id <= 44)) return NumberFormatType.Currency;
                if (id == 49) return NumberFormatType.Text;
                return NumberFormatType.Number;
            }
            // On ne garde que les jetons : ni texte entre guillemets, ni caractère échappé, ni [couleur]
            StringBuilder sb = new StringBuilder();
            for (int i = 0; i < f.Length; i++)
            {
                char c = f[i];
                if (c == '"') { i = f.IndexOf('"', i + 1); if (i < 0) break; }
                else if (c == '\\' || c == '_' || c == '*') i++;
                else if (c == '[' && f.IndexOf(']', i) > 0 && !"hHmMsS".Contains(f[i + 1].ToString())) i = f.IndexOf(']', i);
                else sb.Append(char.ToLowerInvariant(c));
            }
            string j = sb.ToString().Split(';')[0];
            if (j == "general") return NumberFormatType.General;
            if (sb.ToString().Contains("@")) return NumberFormatType.Text;
            if (j.Contains("%")) return NumberFormatType.Percent;
            bool date = j.Contains("d") || j.Contains("y"), heure = j.Contains("h") || j.Contains("s");
            if (date && heure) return NumberFormatType.DateTime;
            if (date || (j.Contains("m") && !heure && !j.Contains("e"))) return NumberFormatType.Date;
            if (heure) return NumberFormatType.Time;
            if (j.Contains("e+") || j.Contains("e-")) return NumberFormatType.Scientific;
            if (j.Contains("?/") || j.Contains("#/")) return NumberFormatType.Fraction;
            if (f.Contains("€") || f.Contains("$")) return NumberFormatType.Currency;
            return NumberFormatType.Number;
        }

        #endregion

        #region Adresses A1

        internal static string Colonne(int col)
        {
            string s = "";
            for (int c = col + 1; c > 0; c = (c - 1) / 26) s = (char)('A' + (c - 1) % 26) + s;
            return s;
        }

        /// <summary>Lit « $A$1 », « A1:B2 », « A:C » ou « 3:5 » en indices à base 0 (r1, c1, r2, c2).</summary>
        internal static int[] LireAdresse(string adresse)
        {
            string[] parties = adresse.Replace("$", "").Trim().Split(':');
            if (parties.Length > 2) throw new ArgumentException("Adresse invalide : " + adresse);
            int[] a = LireCellule(parties[0]), b = parties.Length > 1 ? LireCellule(parties[1]) : a;
            return new[] { Math.Min(a[0], b[0]), Math.Min(a[1], b[1]), Math.Max(a[2], b[2]), Math.Max(a[3], b[3]) };
        }

        // Rend {ligne min, colonne min, ligne max, colonne max} d'une partie (une colonne seule couvre toutes les lignes)
        private static int[] LireCellule(string s)
        {
            int i = 0, col = 0, lig = 0;
            while (i < s.Length && char.IsLetter(s[i])) col = col * 26 + (char.ToUpperInvariant(s[i++]) - 'A' + 1);
            int debutChiffres = i;
            while (i < s.Length && char.IsDigit(s[i])) lig = lig * 10 + (s[i++] - '0');
            if (i != s.Length || (col == 0 && debutChiffres == s.Length) || (debutChiffres < s.Length && lig == 0))
                throw new ArgumentException("Adresse invalide : " + s);
            int c1 = col == 0 ? 0 : col - 1, c2 = col == 0 ? Plage.DerniereColonne : col - 1;
            int r1 = debutChiffres == s.Length ? 0 : lig - 1, r2 = debutChiffres == s.Length ? Plage.DerniereLigne : lig - 1;
            return new[] { r1, c1, r2, c2 };
        }

        #endregion
    }
}
