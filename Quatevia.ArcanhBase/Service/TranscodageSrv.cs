/*
 * Stores, for each établissement, the table that maps its SA codes from the previous year (AA) to
 * those of the current year (NA). Correspondences are read or replaced as a whole for one IdEtab.
 * The previous year's établissement is found by the same Finess and Annee - 1. The current
 * établissement's list can also be written as a ";"-separated file and as an HTML table for the
 * archive. The table is created on demand before any read or write.
 */
#region Using
using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Net;
using System.Text;
using Quatevia.ArcanhBase.Common;
using Quatevia.ArcanhBase.DAL;
using Quatevia.ArcanhBase.Domaine;
#endregion

namespace Quatevia.ArcanhBase.Service
{
    /// <summary>
    /// Correspondance des SA d'un établissement entre l'année N-1 (AA) et l'année N (NA), table CORRESP_AA_NA
    /// </summary>
    public class TranscodageSrv
    {
        #region Requêtes
        const string TABLE_CORRESP = "CORRESP_AA_NA";
        const string CREATION_TABLE_CORRESP = "CREATE TABLE IF NOT EXISTS CORRESP_AA_NA (Id INTEGER PRIMARY KEY AUTOINCREMENT, IdEtab INTEGER NOT NULL, CodeSA_AA VARCHAR(20), LibelleSA_AA VARCHAR(255), TypeSA_AA VARCHAR(20), CodeSA_NA VARCHAR(20), SuffixeSA_NA VARCHAR(10), LibelleSA_NA VARCHAR(255), CorrespAuto BOOLEAN)";
        const string SELECTION_CORRESP = "SELECT IdEtab, CodeSA_AA, LibelleSA_AA, TypeSA_AA, CodeSA_NA, SuffixeSA_NA, LibelleSA_NA, CorrespAuto FROM CORRESP_AA_NA WHERE IdEtab = @IdEtab ORDER BY Id";
        const string INSERTION_CORRESP = "INSERT INTO CORRESP_AA_NA (IdEtab, CodeSA_AA, LibelleSA_AA, TypeSA_AA, CodeSA_NA, SuffixeSA_NA, LibelleSA_NA, CorrespAuto) VALUES (@IdEtab, @CodeSA_AA, @LibelleSA_AA, @TypeSA_AA, @CodeSA_NA, @SuffixeSA_NA, @LibelleSA_NA, @CorrespAuto)";
        const string SUPPRESSION_CORRESP = "DELETE FROM CORRESP_AA_NA WHERE IdEtab = @IdEtab";
        const string SELECTION_ETAB_AA = "SELECT Id FROM ETABLISSEMENT WHERE Finess = @Finess AND Annee = @Annee ORDER BY Id";
        #endregion

        #region Etablissement N-1
        /// <summary>
        /// Id de l'établissement de même Finess pour l'année précédente, -1 s'il n'y en a pas
        /// </summary>
        public long ObtenirIdEtablissementAA(EtablissementBase etab)
        {
            try
            {
                // Without the ETABLISSEMENT table there can be no previous year, so the answer is
                // -1.
                if (!Etat.BaseArcanh.VerificationTableExist("ETABLISSEMENT")) return -1;
                FormatFichier format = new FormatFichier();
                format.ChampsFormat.Add(new ChampFormat("Finess", 0, 0, DbType.String, etab.Finess, null));
                format.ChampsFormat.Add(new ChampFormat("Annee", 0, 0, DbType.Int32, etab.Annee - 1, null));
                // Reads the first Id of the ordered result, the lowest one, when several
                // établissements match.
                object id = Etat.BaseArcanh.SelectionScalar(SELECTION_ETAB_AA, format);
                return id == null ? -1 : Convert.ToInt64(id);
            }
            catch (Exception ex)
            {
                throw new ArcanhException(ex, "ObtenirIdEtablissementAA");
            }
        }

        /// <summary>
        /// L'établissement a des SA de l'année N-1 à faire correspondre
        /// </summary>
        public bool EtablissementAvecAncienCodeSA(EtablissementBase etab)
        {
            return ObtenirIdEtablissementAA(etab) != -1;
        }
        #endregion

        #region Correspondances
        public List<CorrespAANA> ObtenirLesCorrespAANA(EtablissementBase etab)
        {
            List<CorrespAANA> corresps = new List<CorrespAANA>();
            try
            {
                CreationTable();
                // Values are read by position, in the column order of SELECTION_CORRESP.
                foreach (List<object> donnees in Etat.BaseArcanh.Selection(SELECTION_CORRESP, FormatEtab(etab)))
                {
                    CorrespAANA corresp = new CorrespAANA();
                    corresp.IdEtab = Convert.ToInt64(donnees[0]);
                    corresp.CodeSA_AA = Convert.ToString(donnees[1]);
                    corresp.LibelleSA_AA = Convert.ToString(donnees[2]);
                    SABase.enumTypeSA typeSA;
                    // A type text that is not a name of enumTypeSA leaves TypeSA_AA at its
                    // default.
                    if (Enum.TryParse(Convert.ToString(donnees[3]), out typeSA)) corresp.TypeSA_AA = typeSA;
                    corresp.CodeSA_NA = Convert.ToString(donnees[4]);
                    corresp.SuffixeSA_NA = Convert.ToString(donnees[5]);
                    corresp.LibelleSA_NA = Convert.ToString(donnees[6]);
                    // A null CorrespAuto is read back as null instead of false.
                    corresp.CorrespAuto = donnees[7].Equals(DBNull.Value) ? (bool?)null : Convert.ToBoolean(donnees[7]);
                    corresps.Add(corresp);
                }
            }
            catch (Exception ex)
            {
                throw new ArcanhException(ex, "ObtenirLesCorrespAANA");
            }
            return corresps;
        }

        /// <summary>
        /// Remplace les correspondances de l'établissement par celles de la liste
        /// </summary>
        public void EnregistrerCorrespAANA(EtablissementBase etab, List<CorrespAANA> corresps)
        {
            // Joins a transaction already open by the caller and only commits or rolls back one it
            // opened itself.
            bool transactionLocale = !Etat.BaseArcanh.TransactionExiste();
            try
            {
                if (transactionLocale) Etat.BaseArcanh.DemarrerTransaction();
                CreationTable();
                // Delete then insert, so the list replaces what was stored; an empty list just
                // clears the établissement's rows.
                SupprimerCorrespAANA(etab);
                foreach (CorrespAANA corresp in corresps)
                {
                    // A fresh format per row, because fields are added to it.
                    FormatFichier format = FormatEtab(etab);
                    format.ChampsFormat.Add(new ChampFormat("CodeSA_AA", 0, 0, DbType.String, corresp.CodeSA_AA, null));
                    format.ChampsFormat.Add(new ChampFormat("LibelleSA_AA", 0, 0, DbType.String, corresp.LibelleSA_AA, null));
                    // The enum is stored by name, which is the form Enum.TryParse reads back.
                    format.ChampsFormat.Add(new ChampFormat("TypeSA_AA", 0, 0, DbType.String, corresp.TypeSA_AA.ToString(), null));
                    format.ChampsFormat.Add(new ChampFormat("CodeSA_NA", 0, 0, DbType.String, corresp.CodeSA_NA, null));
                    format.ChampsFormat.Add(new ChampFormat("SuffixeSA_NA", 0, 0, DbType.String, corresp.SuffixeSA_NA, null));
                    format.ChampsFormat.Add(new ChampFormat("LibelleSA_NA", 0, 0, DbType.String, corresp.LibelleSA_NA, null));
                    format.ChampsFormat.Add(new ChampFormat("CorrespAuto", 0, 0, DbType.Boolean, corresp.CorrespAuto, null));
                    // A failed insert throws, which rolls back a local transaction, so neither the
                    // deletion nor earlier inserts are kept.
                    if (!Etat.BaseArcanh.Insertion(INSERTION_CORRESP, format))
                        throw new Exception(string.Format(MessageErreur.ERR_INSERTION_TABLE, TABLE_CORRESP));
                }
                if (transactionLocale) Etat.BaseArcanh.ValiderTransaction();
            }
            catch (Exception ex)
            {
                if (transactionLocale) Etat.BaseArcanh.AnnulerTransaction();
                throw new ArcanhException(ex, "EnregistrerCorrespAANA");
            }
        }

        public void SupprimerCorrespAANA(EtablissementBase etab)
        {
            try
            {
                // When the table does not exist there is nothing to delete. A failed delete throws
                // with the query text.
                if (Etat.BaseArcanh.VerificationTableExist(TABLE_CORRESP) && !Etat.BaseArcanh.ExecuterRequete(SUPPRESSION_CORRESP, FormatEtab(etab)))
                    throw new Exception(SUPPRESSION_CORRESP);
            }
            catch (Exception ex)
            {
                throw new ArcanhException(ex, "SupprimerCorrespAANA");
            }
        }
        #endregion

        #region Fichiers de l'archive
        /// <summary>
        /// Correspondances de l'établissement courant, une ligne par SA :
        /// CodeSA_AA;LibelleSA_AA;TypeSA_AA;CodeSA_NA;SuffixeSA_NA;LibelleSA_NA
        /// </summary>
        public bool Fichier_ADND(string chemin)
        {
            try
            {
                StringBuilder texte = new StringBuilder();
                foreach (CorrespAANA c in CorrespEtabCourant())
                    texte.AppendLine(string.Join(";", c.CodeSA_AA, c.LibelleSA_AA, c.TypeSA_AA, c.CodeSA_NA, c.SuffixeSA_NA, c.LibelleSA_NA));
                // Written in the system default encoding. With no current établissement, the file
                // is empty.
                File.WriteAllText(chemin, texte.ToString(), Encoding.Default);
                return true;
            }
            catch (Exception ex)
            {
                LogManager.fatal("Fichier_ADND " + chemin + " : " + ex.Message);
                // Errors are logged and reported as false instead of thrown.
                return false;
            }
        }

        /// <summary>
        /// Les mêmes correspondances en tableau HTML
        /// </summary>
        public bool Fichier_ADND_HTML(string chemin)
        {
            try
            {
                // The years come from Etat.Annee, not from the établissement, and the title is
                // HTML-encoded.
                string titre = WebUtility.HtmlEncode("Correspondance des SA " + (Etat.Annee - 1) + " - " + Etat.Annee
                    + (Etat.Etablissement == null ? "" : " : " + Etat.Etablissement.Finess + " " + Etat.Etablissement.RaisonSociale));
                StringBuilder html = new StringBuilder("<html><head><meta charset=\"utf-8\"><title>" + titre + "</title></head><body><h3>" + titre + "</h3>\r\n"
                    + "<table border=\"1\"><tr><th>SA " + (Etat.Annee - 1) + "</th><th>Libellé</th><th>Type</th><th>SA " + Etat.Annee + "</th><th>Suffixe</th><th>Libellé</th></tr>\r\n");
                foreach (CorrespAANA c in CorrespEtabCourant())
                {
                    html.Append("<tr>");
                    foreach (object valeur in new object[] { c.CodeSA_AA, c.LibelleSA_AA, c.TypeSA_AA, c.CodeSA_NA, c.SuffixeSA_NA, c.LibelleSA_NA })
                        html.Append("<td>" + WebUtility.HtmlEncode(Convert.ToString(valeur)) + "</td>");
                    html.Append("</tr>\r\n");
                }
                // Written as UTF-8 to match the meta charset.
                File.WriteAllText(chemin, html.Append("</table></body></html>\r\n").ToString(), Encoding.UTF8);
                return true;
            }
            catch (Exception ex)
            {
                LogManager.fatal("Fichier_ADND_HTML " + chemin + " : " + ex.Message);
                return false;
            }
        }
        #endregion

        #region MethodesPrivees
        private void CreationTable()
        {
            // Throws when creation reports failure, so later reads and writes never run against a
            // missing table.
            if (!Etat.BaseArcanh.VerificationTableExist(TABLE_CORRESP) && !Etat.BaseArcanh.CreationNouvelleTable(CREATION_TABLE_CORRESP))
                throw new Exception(string.Format(MessageErreur.ERR_CREATION_TABLE, TABLE_CORRESP));
        }

        private List<CorrespAANA> CorrespEtabCourant()
        {
            // With no current établissement, both archive files are still written, with no rows.
            return Etat.Etablissement == null ? new List<CorrespAANA>() : ObtenirLesCorrespAANA(Etat.Etablissement);
        }

        private static FormatFichier FormatEtab(EtablissementBase etab)
        {
            FormatFichier format = new FormatFichier();
            format.ChampsFormat.Add(new ChampFormat("IdEtab", 0, 0, DbType.Int64, etab.Id, null));
            return format;
        }
        #endregion
    }
}
