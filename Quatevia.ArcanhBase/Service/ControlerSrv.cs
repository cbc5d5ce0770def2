/*
 * Checks lines of fields split on ";" and records the outcome in a dsControle. The line checks
 * split each line and test counts, lengths and formats. controletousChamps fills each positioned
 * field of a FormatFichier from the line before checking it. Errors and reports are added to the
 * dataset during a check. EnregistrerDsControl then replaces the file's saved errors in the ERREUR
 * database table with the ones in the dataset.
 */
using System;
using System.Data;
using System.Globalization;
using System.Linq;
using Quatevia.ArcanhBase.Common;
using Quatevia.ArcanhBase.Domaine;
using Quatevia.ArcanhBase.ISERVICE;
using Quatevia.ArcanhBase.Service.ImportFichier;

namespace Quatevia.ArcanhBase.Service
{
    /// <summary>
    /// Contrôles communs des fichiers importés (lignes de champs séparés par ";") et tenue du
    /// rapport de contrôle.
    /// </summary>
    public class ControlerSrv : IControlerSrv
    {
        /// <summary>
        /// Vrai pendant l'import ou l'export d'un classeur entier (onglet par onglet).
        /// </summary>
        public static bool ImportClasseur { get; set; }

        #region Contrôles
        /// <summary>
        /// Exact length only: with longueur 10, both a 9-character and an 11-character line fail.
        /// </summary>
        public bool controleformat(string ligne, int longueur)
        {
            return ligne != null && ligne.Length == longueur;
        }

        public bool controledelimiteur(string ligne)
        {
            return ligne != null && ligne.Contains(";");
        }

        public bool controlechamp(ChampFormat champ)
        {
            // A Longueur of zero or less means no length limit. For example, Longueur 5 rejects
            // "ABCDEF" (6 characters), while Longueur 0 accepts it. A null Valeur always fails.
            return champ.Valeur != null && (champ.Longueur <= 0 || champ.Valeur.ToString().Length <= champ.Longueur);
        }

        /// <summary>
        /// Les champs de position positive prennent leur valeur dans la ligne avant d'être contrôlés.
        /// </summary>
        public bool controletousChamps(FormatFichier format, string ligne)
        {
            // The split keeps empty fields, so "A;;C" gives three fields and positions 0 to 2.
            string[] champs = TransformationParametre(ref ligne);
            foreach (IChampFormat champ in format.ChampsFormat)
            {
                // A position past the last field fails the whole line. With "A;B;C", Position 3
                // returns false.
                if (champ.Position >= champs.Length)
                    return false;
                // A negative position keeps the value already on the field, which is still
                // checked. Assigned values stay on the format's field objects after the call.
                if (champ.Position >= 0)
                    champ.Valeur = champs[champ.Position];
                if (!controlechamp((ChampFormat)champ))
                    return false;
            }
            return true;
        }

        public bool controlDate(string date)
        {
            DateTime dt;
            // Parses with the current culture, so the accepted day and month order follows the
            // machine settings.
            return DateTime.TryParse(date, out dt);
        }

        /// <summary>
        /// Le point est le séparateur de décimale attendu.
        /// </summary>
        public bool controlDecimal(string champ)
        {
            decimal d;
            // With the invariant culture, a comma is read as a thousands separator and not as a
            // decimal point. A sign and surrounding spaces are also accepted.
            return decimal.TryParse(champ, NumberStyles.Number, CultureInfo.InvariantCulture, out d);
        }

        public bool controlFormatSa(string Sa)
        {
            // char.IsLetterOrDigit also accepts accented and other Unicode letters, not only
            // ASCII.
            return !string.IsNullOrEmpty(Sa) && Sa.All(char.IsLetterOrDigit);
        }

        public bool controlIdentifiantSejour(string ligne, int position)
        {
            string[] champs = TransformationParametre(ref ligne);
            // Fails when the line has fewer fields than position + 1, or when that field is blank
            // or spaces only.
            return position < champs.Length && controlChampNonNull(champs[position]);
        }

        public bool controlChampNonNull(string Champ)
        {
            return !string.IsNullOrWhiteSpace(Champ);
        }

        /// <summary>
        /// Compte les champs de la ligne (séparés par ";").
        /// </summary>
        public bool controleNombreChamp(string ligne, int nombrechamp)
        {
            // A trailing ";" adds an empty field: "a;b;" counts 3.
            return ligne != null && ligne.Split(';').Length == nombrechamp;
        }

        public int controleDeuxDates(DateTime dt1, DateTime dt2)
        {
            // Negative when dt1 is earlier, zero when equal, positive when later.
            return DateTime.Compare(dt1, dt2);
        }

        /// <summary>
        /// Chiffres seuls (suffixes, types codés).
        /// </summary>
        public bool controlInteger(string champ)
        {
            // Only ASCII 0 to 9 pass; a sign, a space or an empty string fails.
            return !string.IsNullOrEmpty(champ) && champ.All(c => c >= '0' && c <= '9');
        }

        public static string[] TransformationParametre(ref string ligne)
        {
            return ligne.Split(';');
        }
        #endregion

        #region Rapport de contrôle
        public void AjouterErreurDsControl(ref dsControle dsctrl, string CodeControle, string LibControle, string Erreur, bool Bloquant, int nbligne)
        {
            // Values follow the ERREUR column order. The file id comes from dsctrl.IdFichier, so
            // it must be set before errors are added.
            dsctrl.ERREUR.Rows.Add(dsctrl.IdFichier, CodeControle, LibControle, Erreur, Bloquant, nbligne);
        }

        /// <summary>
        /// Le rapport est inscrit dans la table RAPPORT ; ses données sont copiées dans la table
        /// nommée dans sa colonne NomTable.
        /// </summary>
        public void AjouterRapportDsControl(ref dsControle dsctrl, Rapport rapport)
        {
            string nomTable = null;
            if (rapport.DonneesRapport != null)
            {
                // The caller's table is copied so it is not attached to this DataSet; a DataTable
                // can belong to only one DataSet.
                DataTable donnees = rapport.DonneesRapport.Copy();
                // The number is the RAPPORT row count before this report is added, so reports
                // without data still use a number. For example, with data, no data, then data, the
                // names are RAPPORT_1, none, then RAPPORT_3.
                donnees.TableName = nomTable = "RAPPORT_" + (dsctrl.Tables["RAPPORT"].Rows.Count + 1);
                dsctrl.Tables.Add(donnees);
            }
            // NomTable stays null when the report has no data table.
            dsctrl.Tables["RAPPORT"].Rows.Add(rapport.NumRapport, rapport.IdFichier, rapport.Description, rapport.PiedDePage, nomTable);
        }

        /// <summary>
        /// Conserve en base les erreurs du dernier contrôle du fichier (table ERREUR, remplacées
        /// à chaque contrôle). Un échec est journalisé sans interrompre l'import.
        /// </summary>
        public void EnregistrerDsControl(dsControle dsctrl, bool existErreur, int nbLignes)
        {
            // The trace is written before the database work, so counts are logged even if saving
            // fails.
            LogManager.trace("Contrôle du fichier " + dsctrl.IdFichier + " : " + nbLignes + " ligne(s), " + dsctrl.ERREUR.Rows.Count + " erreur(s)" + (existErreur ? ", lignes rejetées" : ""));
            try
            {
                if (!Etat.BaseArcanh.VerificationTableExist(Requetes.TABLE_ERREUR))
                    Etat.BaseArcanh.CreationNouvelleTable(Requetes.CREATION_TABLE_ERREUR);

                FormatFichier format = new FormatFichier();
                format.ChampsFormat.Add(new ChampFormat("IdFichier", 0, 0, DbType.Int32, dsctrl.IdFichier));
                // Removes the errors saved by the previous check of this file before inserting the
                // current ones.
                Etat.BaseArcanh.ExecuterRequete(Requetes.DELETE_ERREUR_PAR_IDFICHIER, format);

                foreach (dsControle.ERREURRow erreur in dsctrl.ERREUR.Rows)
                {
                    format = new FormatFichier();
                    format.ChampsFormat.Add(new ChampFormat("IdFichier", 0, 0, DbType.Int32, erreur.IdFichier));
                    format.ChampsFormat.Add(new ChampFormat("CodeControle", 0, 0, DbType.String, erreur.CodeControle));
                    format.ChampsFormat.Add(new ChampFormat("NomControle", 0, 0, DbType.String, erreur.NomControle));
                    format.ChampsFormat.Add(new ChampFormat("Erreur", 0, 0, DbType.String, erreur.Erreur));
                    format.ChampsFormat.Add(new ChampFormat("Bloquant", 0, 0, DbType.Boolean, erreur.Bloquant));
                    format.ChampsFormat.Add(new ChampFormat("Ligne", 0, 0, DbType.Int32, erreur.Ligne));
                    Etat.BaseArcanh.Insertion(Requetes.INSERTION_ERREUR, format);
                }
            }
            catch (Exception ex)
            {
                // The failure is only logged; the caller gets no signal and the import continues.
                LogManager.fatal("EnregistrerDsControl : " + ex.Message);
            }
        }
        #endregion
    }
}
