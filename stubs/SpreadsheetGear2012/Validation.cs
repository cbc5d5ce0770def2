// Stand-in : remplace SpreadsheetGear 2012 (bibliothèque commerciale introuvable) au-dessus de ClosedXML 0.105.1.
// Ce fichier porte la validation des données, évaluée par le stand-in (ClosedXML la garde sans l'évaluer).
using System;
using System.Globalization;
using System.Linq;
using ClosedXML.Excel;

namespace SpreadsheetGear
{
    internal class Validation : IValidation
    {
        private readonly Plage _plage;
        private readonly IXLCell _cell;
        private readonly IXLDataValidation _dv;

        internal Validation(Plage plage)
        {
            _plage = plage;
            _cell = plage.Premiere;
            // Sans règle, null : le programme ne lit la règle qu'après HasValidation, et Delete n'en a pas besoin
            _dv = _cell.HasDataValidation ? _cell.GetDataValidation() : null;
        }

        public ValidationType Type
        {
            get
            {
                switch (_dv.AllowedValues)
                {
                    case XLAllowedValues.WholeNumber: return ValidationType.WholeNumber;
                    case XLAllowedValues.Decimal: return ValidationType.Decimal;
                    case XLAllowedValues.List: return ValidationType.List;
                    case XLAllowedValues.Date: return ValidationType.Date;
                    case XLAllowedValues.Time: return ValidationType.Time;
                    case XLAllowedValues.TextLength: return ValidationType.TextLength;
                    case XLAllowedValues.Custom: return ValidationType.Custom;
                    default: return ValidationType.InputOnly;
                }
            }
        }

        public string ErrorMessage { get { return _dv.ErrorMessage ?? ""; } }

        /// <summary>Comme Excel : constante telle quelle, liste littérale sans guillemets, référence ou formule précédée de « = ».</summary>
        public string Formula1
        {
            get
            {
                string v = (_dv.MinValue ?? "").TrimStart('=');
                double d;
                if (v.Length == 0 || double.TryParse(v, NumberStyles.Float, CultureInfo.InvariantCulture, out d)) return v;
                if (v.StartsWith("\"") && v.EndsWith("\"") && v.Length > 1) return v.Substring(1, v.Length - 2);
                return "=" + v;
            }
        }

        public void Delete()
        {
            _plage.Xl.Clear(XLClearOptions.DataValidation);
        }

        /// <summary>Vrai si la valeur actuelle de la cellule satisfait la règle (entier, décimal, date, heure, longueur, liste).</summary>
        public bool Value
        {
            get
            {
                XLCellValue v = Saisie.ValeurCalculee(_cell);
                if (v.IsBlank) return _dv.IgnoreBlanks;
                switch (_dv.AllowedValues)
                {
                    case XLAllowedValues.WholeNumber:
                        return v.IsUnifiedNumber && Math.Floor(v.GetUnifiedNumber()) == v.GetUnifiedNumber() && Comparer(v.GetUnifiedNumber());
                    case XLAllowedValues.Decimal:
                    case XLAllowedValues.Date:
                    case XLAllowedValues.Time:
                        return v.IsUnifiedNumber && Comparer(v.GetUnifiedNumber());
                    case XLAllowedValues.TextLength:
                        return Comparer(Saisie.Texte(_cell, Culture).Length);
                    case XLAllowedValues.List:
                        string texte = Saisie.Texte(_cell, Culture);
                        return ElementsListe().Any(e => string.Equals(e.Trim(), texte.Trim(), StringComparison.OrdinalIgnoreCase));
                    case XLAllowedValues.Custom:
                        XLCellValue r = Evaluer(_dv.MinValue);
                        return !r.IsBoolean || r.GetBoolean();
                    default:
                        return true;
                }
            }
        }

        private CultureInfo Culture { get { return _plage.Feuille.Classeur.Ensemble.Culture; } }

        private bool Comparer(double n)
        {
            double min = Borne(_dv.MinValue), max = Borne(_dv.MaxValue);
            switch (_dv.Operator)
            {
                case XLOperator.Between: return n >= min && n <= max;
                case XLOperator.NotBetween: return n < min || n > max;
                case XLOperator.EqualTo: return n == min;
                case XLOperator.NotEqualTo: return n != min;
                case XLOperator.GreaterThan: return n > min;
                case XLOperator.LessThan: return n < min;
                case XLOperator.EqualOrGreaterThan: return n >= min;
                default: return n <= min;
            }
        }

        // Borne : constante du fichier (invariante) ou formule évaluée à la cellule
        private double Borne(string texte)
        {
            double d;
            if (string.IsNullOrEmpty(texte)) return 0;
            if (double.TryParse(texte.TrimStart('='), NumberStyles.Float, CultureInfo.InvariantCulture, out d)) return d;
            XLCellValue v = Evaluer(texte);
            return v.IsUnifiedNumber ? v.GetUnifiedNumber() : double.NaN;
        }

        private XLCellValue Evaluer(string formule)
        {
            try { return _plage.Feuille.Xl.Evaluate((formule ?? "").TrimStart('='), _cell.Address.ToString()); }
            catch (Exception) { return XLError.IncompatibleValue; }
        }

        // Liste littérale « "a,b,c" » ou plage (« $X$1:$X$4 », « Feuille!A1:A4 »)
        private string[] ElementsListe()
        {
            string source = (_dv.MinValue ?? "").TrimStart('=');
            if (source.StartsWith("\"")) return source.Trim('"').Split(',');
            IXLWorksheet ws = _plage.Feuille.Xl;
            int i = source.LastIndexOf('!');
            if (i > 0)
            {
                string nom = source.Substring(0, i).Trim('\'');
                ws = ws.Workbook.Worksheets.FirstOrDefault(w => string.Equals(w.Name, nom, StringComparison.OrdinalIgnoreCase));
                source = source.Substring(i + 1);
            }
            try
            {
                Plage liste = (Plage)_plage.Feuille.Classeur.Feuille(ws).Cells[source];
                return liste.Xl.Cells().Select(c => Saisie.Texte(c, Culture)).ToArray();
            }
            catch (Exception)
            {
                return new string[0];
            }
        }
    }
}
