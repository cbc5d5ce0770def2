// Stand-in : remplace SpreadsheetGear 2012 (bibliothèque commerciale introuvable) au-dessus de ClosedXML 0.105.1.
// Ce fichier porte la fabrique, les ensembles de classeurs, les classeurs et les feuilles.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using ClosedXML.Excel;

namespace SpreadsheetGear
{
    /// <summary>Point d'entrée : ouvre un classeur ou crée un ensemble de classeurs dans une culture.</summary>
    public static class Factory
    {
        public static IWorkbookSet GetWorkbookSet(CultureInfo culture)
        {
            return new EnsembleClasseurs(culture);
        }

        public static IWorkbook GetWorkbook(string filename, CultureInfo culture)
        {
            return new EnsembleClasseurs(culture).Workbooks.Open(filename);
        }
    }

    /// <summary>Ensemble de classeurs partageant une culture et un verrou (non bloquant : un seul fil d'IHM).</summary>
    internal class EnsembleClasseurs : IWorkbookSet
    {
        internal readonly CultureInfo Culture;
        private readonly Classeurs _classeurs;
        private bool _verrou;

        internal EnsembleClasseurs(CultureInfo culture)
        {
            // Mono donne « ٪ » comme symbole de pourcentage en fr-FR : on force « % ».
            Culture = (CultureInfo)(culture ?? CultureInfo.CurrentCulture).Clone();
            Culture.NumberFormat.PercentSymbol = "%";
            _classeurs = new Classeurs(this);
        }

        public IWorkbooks Workbooks { get { return _classeurs; } }
        public bool HasLock { get { return _verrou; } }
        public void GetLock() { _verrou = true; }
        public void ReleaseLock() { _verrou = false; }

        public void Dispose()
        {
            foreach (Classeur c in _classeurs.Liste.ToList()) c.Close();
        }
    }

    internal class Classeurs : IWorkbooks
    {
        internal readonly List<Classeur> Liste = new List<Classeur>();
        private readonly EnsembleClasseurs _ensemble;
        private int _numero;

        internal Classeurs(EnsembleClasseurs ensemble) { _ensemble = ensemble; }

        public IWorkbook this[int index] { get { return Liste[index]; } }

        /// <summary>Par nom de fichier ou chemin complet, sans égard à la casse ; null si absent.</summary>
        public IWorkbook this[string name]
        {
            get
            {
                return Liste.FirstOrDefault(c => string.Equals(c.Nom, name, StringComparison.OrdinalIgnoreCase)
                    || (c.Chemin != null && string.Equals(c.Chemin, name, StringComparison.OrdinalIgnoreCase)));
            }
        }

        /// <summary>Le fichier est lu en mémoire d'un coup (le modèle n'a pas d'extension .xlsx) puis relâché.</summary>
        public IWorkbook Open(string filename)
        {
            byte[] octets;
            using (FileStream fs = new FileStream(filename, FileMode.Open, FileAccess.Read, FileShare.ReadWrite))
            using (MemoryStream ms = new MemoryStream())
            {
                fs.CopyTo(ms);
                octets = ms.ToArray();
            }
            Classeur c = Ouvrir(octets, Classeur.NomDeFichier(filename));
            c.Chemin = filename;
            return c;
        }

        public IWorkbook OpenFromMemory(byte[] buffer)
        {
            return Ouvrir(buffer, "Classeur" + (++_numero));
        }

        private Classeur Ouvrir(byte[] octets, string nom)
        {
            Classeur c = new Classeur(_ensemble, new XLWorkbook(new MemoryStream(octets)), nom);
            Liste.Add(c);
            return c;
        }
    }

    internal class Classeur : IWorkbook
    {
        internal readonly EnsembleClasseurs Ensemble;
        internal XLWorkbook Xl;
        internal string Nom;
        internal string Chemin;
        private readonly Dictionary<IXLWorksheet, Feuille> _feuilles = new Dictionary<IXLWorksheet, Feuille>();
        private readonly Feuilles _collection;
        private Feuille _active;

        internal Classeur(EnsembleClasseurs ensemble, XLWorkbook xl, string nom)
        {
            Ensemble = ensemble;
            Xl = xl;
            Nom = nom;
            _collection = new Feuilles(this);
        }

        internal static string NomDeFichier(string chemin)
        {
            return chemin.Substring(Math.Max(chemin.LastIndexOf('/'), chemin.LastIndexOf('\\')) + 1);
        }

        /// <summary>Enveloppe unique de chaque feuille ClosedXML.</summary>
        internal Feuille Feuille(IXLWorksheet ws)
        {
            if (ws == null) return null;
            Feuille f;
            if (!_feuilles.TryGetValue(ws, out f))
            {
                f = new Feuille(this, ws);
                _feuilles[ws] = f;
            }
            return f;
        }

        internal void Retirer(Feuille f)
        {
            _feuilles.Remove(f.Xl);
            if (_active == f) _active = null;
        }

        public IWorkbookSet WorkbookSet { get { return Ensemble; } }
        public ISheets Sheets { get { return _collection; } }
        public IWorksheets Worksheets { get { return _collection; } }

        public ISheet ActiveSheet
        {
            get
            {
                if (_active == null)
                    _active = Feuille(Xl.Worksheets.FirstOrDefault(w => w.TabActive) ?? Xl.Worksheets.FirstOrDefault());
                return _active;
            }
        }

        internal void Activer(Feuille f)
        {
            _active = f;
            f.Xl.SetTabActive();
        }

        public bool ProtectStructure
        {
            get { return Xl.IsProtected && Xl.LockStructure; }
            set
            {
                if (!value) { if (Xl.IsProtected) Xl.Unprotect(); return; }
                if (Xl.IsProtected) Xl.Unprotect();
                Xl.Protect(XLWorkbookProtectionElements.Windows);
            }
        }

        public void SaveAs(string filename, FileFormat fileFormat)
        {
            byte[] octets = SaveToMemory(fileFormat);
            File.WriteAllBytes(filename, octets);
            Chemin = filename;
            Nom = NomDeFichier(filename);
        }

        public byte[] SaveToMemory(FileFormat fileFormat)
        {
            // ClosedXML garde le flux d'un classeur ouvert depuis un flux et le relit à l'enregistrement suivant : pas de Dispose
            MemoryStream ms = new MemoryStream();
            Xl.SaveAs(ms);
            return ms.ToArray();
        }

        public void Close()
        {
            ((Classeurs)Ensemble.Workbooks).Liste.Remove(this);
            if (Xl != null) Xl.Dispose();
            Xl = null;
        }
    }

    /// <summary>Collection des feuilles d'un classeur (Sheets et Worksheets), recherche par nom sans égard à la casse.</summary>
    internal class Feuilles : ISheets, IWorksheets
    {
        private readonly Classeur _classeur;

        internal Feuilles(Classeur classeur) { _classeur = classeur; }

        public IWorksheet this[string name]
        {
            get
            {
                IXLWorksheet ws = _classeur.Xl.Worksheets.FirstOrDefault(w => string.Equals(w.Name, name, StringComparison.OrdinalIgnoreCase));
                return _classeur.Feuille(ws);
            }
        }

        public IEnumerator GetEnumerator()
        {
            return _classeur.Xl.Worksheets.OrderBy(w => w.Position).Select(w => (IWorksheet)_classeur.Feuille(w)).ToList().GetEnumerator();
        }
    }

    internal class Feuille : IWorksheet
    {
        internal readonly Classeur Classeur;
        internal readonly IXLWorksheet Xl;
        private readonly FenetreFeuille _fenetre;

        /// <summary>Cellule active (base 0), pour la grille.</summary>
        internal int LigneActive, ColonneActive;

        internal Feuille(Classeur classeur, IXLWorksheet xl)
        {
            Classeur = classeur;
            Xl = xl;
            _fenetre = new FenetreFeuille(xl);
        }

        public string Name { get { return Xl.Name; } }
        public IWorkbook Workbook { get { return Classeur; } }

        public SheetVisibility Visible
        {
            get { return Xl.Visibility == XLWorksheetVisibility.Visible ? SheetVisibility.Visible : Xl.Visibility == XLWorksheetVisibility.Hidden ? SheetVisibility.Hidden : SheetVisibility.VeryHidden; }
        }

        public void Select() { Classeur.Activer(this); }

        public void Delete()
        {
            Classeur.Retirer(this);
            Xl.Delete();
        }

        public IRange Cells { get { return new Plage(this, 0, 0, Plage.DerniereLigne, Plage.DerniereColonne); } }
        public IRange Range { get { return Cells; } }
        public IWorksheetWindowInfo WindowInfo { get { return _fenetre; } }

        public bool AutoFilterMode
        {
            get { return Xl.AutoFilter.IsEnabled; }
            set { if (!value && Xl.AutoFilter.IsEnabled) Xl.AutoFilter.Clear(); }
        }

        /// <summary>La protection est gardée dans le fichier ; elle n'empêche pas l'écriture par le code.</summary>
        public bool ProtectContents { get { return Xl.IsProtected; } }
        public void Protect(string password) { Xl.Protect(password); }
        public void Unprotect(string password) { Xl.Unprotect(password); }
    }

    /// <summary>Réglages d'affichage d'une feuille, rangés dans la vue ClosedXML.</summary>
    internal class FenetreFeuille : IWorksheetWindowInfo
    {
        private readonly IXLWorksheet _ws;
        private int _ligne, _colonne;

        internal FenetreFeuille(IXLWorksheet ws) { _ws = ws; }

        public bool FreezePanes
        {
            get { return _ws.SheetView.SplitRow > 0 || _ws.SheetView.SplitColumn > 0; }
            set { if (!value) _ws.SheetView.Freeze(0, 0); else _ws.SheetView.Freeze(SplitRows, SplitColumns); }
        }
        /// <summary>
        /// ScrollRow and ScrollColumn read back only the last value set through this wrapper, 0 for
        /// a sheet just opened, whereas SpreadsheetGear reports the top-left cell saved in the
        /// file. Setting either one moves the saved top-left cell, which ClosedXML counts from 1
        /// (ScrollRow 4 with ScrollColumn 0 gives cell row 5, column 1).
        /// </summary>
        public int ScrollRow { get { return _ligne; } set { _ligne = value; Defiler(); } }
        public int ScrollColumn { get { return _colonne; } set { _colonne = value; Defiler(); } }
        public int SplitColumns { get { return _ws.SheetView.SplitColumn; } set { _ws.SheetView.SplitColumn = value; } }
        public int SplitRows { get { return _ws.SheetView.SplitRow; } set { _ws.SheetView.SplitRow = value; } }
        public int Zoom { get { return _ws.SheetView.ZoomScale; } set { _ws.SheetView.ZoomScale = value; } }

        private void Defiler()
        {
            _ws.SheetView.TopLeftCellAddress = _ws.Cell(_ligne + 1, _colonne + 1).Address;
        }
    }
}
