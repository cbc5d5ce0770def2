/*
 * Loads an official label list from a text file into a database table the first time it is needed,
 * then reads the table back as LibelleOfficiel objects. ObtenirLibellesOfficiels first calls
 * InitialiserListeOfficiel, which loads the file only when CreationTable has just made the table.
 * It then picks a query from the establishment's software type and the list kind, and maps each
 * row through TransformationListObjetMetier. Both lookups rebuild the whole list on every call and
 * scan it. Two static filters narrow activity lists taken from SABAseSrv for one establishment.
 */
using System;
using System.Collections.Generic;
using Quatevia.ArcanhBase.Domaine;
using System.IO;
using System.Data;
using System.Text;

namespace Quatevia.ArcanhBase.Service
{
    public class LibelleOfficielSrv
    {
        #region Départ
        /// <summary>
        /// Set only by the enum constructor; with the string constructor it keeps the enum's
        /// default value.
        /// </summary>
        private SABAseSrv.TypeTableSAListe _typeTableSA;
        /// <summary>
        /// Overwritten on every call to ObtenirLibellesOfficiels, so it holds the last result and
        /// is never reused as a cache.
        /// </summary>
        private List<LibelleOfficiel> _listLibOfficiel;
        /// <summary>
        /// The same name is used for the resource file, the table creation, the insert and the
        /// select queries.
        /// </summary>
        private string _nomTableLibOfficiel = "";
        public string NomTable { get { return _nomTableLibOfficiel; } }

        #endregion Départ

        #region Constructeur
        public LibelleOfficielSrv(SABAseSrv.TypeTableSAListe nomTableSA)
        {
            _typeTableSA = nomTableSA;
            // For example, ActSpecMCO gives "LISTE_ActSpecMCO", so the file read is
            // CheminRessources + "LISTE_ActSpecMCO.TXT".
            _nomTableLibOfficiel = "LISTE_" + _typeTableSA.ToString();
        }

        /// <summary>
        /// The name is used as given; since the enum constructor always writes "LISTE_" in
        /// capitals, only this constructor can produce the exact, case-sensitive "liste_SAMT"
        /// tested below.
        /// </summary>
        public LibelleOfficielSrv(string nomTableLibelleOfficielSA)
        {
            _nomTableLibOfficiel = nomTableLibelleOfficielSA;
        }
        #endregion Constructeur


        #region Methodes Public
        public List<LibelleOfficiel> ObtenirLibellesOfficiels()
        {
            try
            {
                // Runs on every call so the table exists and is filled before any select; the file
                // itself is read only when the table had to be created.
                InitialiserListeOfficiel(Etat.CheminRessources + NomTable + ".TXT");
                  // With no establishment, no query runs and an empty list is returned.
                  if (Etat.Etablissement != null)
                  {
                    //Initialisation liste ENC
                    if (Etat.Etablissement.TypeLogiciel == Etat.EnumTypeLogicel.ENC)
                    {
                        // Three list kinds and the table named exactly "liste_SAMT" use the
                        // ENC-specific query; every other list uses the shared SELECT_LIBELLE.
                        if (_typeTableSA == SABAseSrv.TypeTableSAListe.ConsultSoinsExt ||
                            _typeTableSA == SABAseSrv.TypeTableSAListe.ActSpecMCO ||
                            _typeTableSA == SABAseSrv.TypeTableSAListe.ActSpecSSR ||
                            _nomTableLibOfficiel == "liste_SAMT")
                        {
                            _listLibOfficiel = TransformationListObjetMetier(Etat.BaseArcanh.Selection(String.Format(Requetes.SELECT_LIBELLE_ENC, NomTable)));
                        }
                        else
                        {
                            _listLibOfficiel = TransformationListObjetMetier(Etat.BaseArcanh.Selection(String.Format(Requetes.SELECT_LIBELLE, NomTable)));
                        }
                    }

                    //Initialisation liste RTC
                    if (Etat.Etablissement.TypeLogiciel == Etat.EnumTypeLogicel.RTC)
                    {
                        if (_typeTableSA == SABAseSrv.TypeTableSAListe.ConsultSoinsExt ||
                            _typeTableSA == SABAseSrv.TypeTableSAListe.ActSpecMCO ||
                            _typeTableSA == SABAseSrv.TypeTableSAListe.ActSpecSSR ||
                            _nomTableLibOfficiel == "liste_SAMT")
                        {
                            _listLibOfficiel = TransformationListObjetMetier(Etat.BaseArcanh.Selection(String.Format(Requetes.SELECT_LIBELLE_RTC, NomTable)));
                        }
                        else
                        {
                            _listLibOfficiel = TransformationListObjetMetier(Etat.BaseArcanh.Selection(String.Format(Requetes.SELECT_LIBELLE, NomTable)));
                        }
                    }
                }
                else
                {
                    _listLibOfficiel = new List<LibelleOfficiel>();
                }
            }
            catch (Exception ex)
            {
                // Failures from file loading, table creation or row mapping all arrive here and
                // are rewrapped with this method's name.
                throw new Common.ArcanhException(ex, "ObtenirLibellesOfficiels");
            }
            return _listLibOfficiel;
        }
        /// <summary>
        /// Retrouver un libelle dans la liste des libellés par son code
        /// </summary>
        /// <param name="code"> code du libelle </param>
        /// <returns> libelle officiel Id + Libellé + infoENC + infoRTC </returns>
        public LibelleOfficiel ObtenirLibelleOfficiel(string code)
        {
            // Each lookup reloads the full list and returns the first entry whose code matches
            // exactly, or null when none does; codes are trimmed when mapped, so a search code
            // with spaces never matches.
            _listLibOfficiel = ObtenirLibellesOfficiels();
            foreach (LibelleOfficiel libelle in _listLibOfficiel)
            {
                if (code == libelle.Code)
                {
                    return libelle;
                }
            }
            return null;
        }
        /// <summary>
        /// Retrouver un libelle officiel dans la liste des libellés par son identifiant
        /// </summary>
        /// <param name="idLib"> identifiant du libelle officiel</param>
        /// <returns> libelle officiel Id + Libellé + infoENC + infoRTC</returns>
        public LibelleOfficiel ObtenirLibelleOfficiel(long idLib)
        {
            _listLibOfficiel = ObtenirLibellesOfficiels();
            foreach (LibelleOfficiel libelle in _listLibOfficiel)
            {
                if (idLib == libelle.Id)
                {
                    return libelle;
                }
            }

            // Unlike the code lookup, a missing id yields a new empty LibelleOfficiel rather than
            // null, so callers cannot test for null here.
            return new LibelleOfficiel();
        }
        /// <summary>
        /// Insertion des données depuis le fichier dans la table
        /// </summary>
        /// <param name="nomFichier">Nom du fichier</param>
        public void InitialiserListeOfficiel(string nomFichier)
        {
            // Records whether this call created the table, so the catch drops only a table made by
            // this call.
            bool tableCreee = false;
            try
            {
                FormatFichier formatFichier = new FormatFichier();
                StreamReader fichier = null;

                // True only when the table was missing; an existing table, even an empty one, is
                // left as is and the file is not read.
                tableCreee = CreationTable();
                if (tableCreee) // Creation de la table si pas déjà fait 
                {
                    formatFichier = new FormatFichier();
                    // The eight fields, Code through InfoRTC, are in the same order that
                    // TransformationEnObjetMetier reads back at positions 1 to 8, after the id at
                    // position 0.
                    formatFichier.ChampsFormat.Add(new ChampFormat("Code", 0, 0, DbType.String, null, null));
                    formatFichier.ChampsFormat.Add(new ChampFormat("Libelle", 1, 0, DbType.String, null, null));
                    formatFichier.ChampsFormat.Add(new ChampFormat("NatureUoENC", 2, 0, DbType.String, null, null));
                    formatFichier.ChampsFormat.Add(new ChampFormat("NatureUoRTC", 3, 0, DbType.String, null, null));
                    formatFichier.ChampsFormat.Add(new ChampFormat("PresentENC", 4, 0, DbType.String, null, null));
                    formatFichier.ChampsFormat.Add(new ChampFormat("PresentRTC", 5, 0, DbType.String, null, null));
                    formatFichier.ChampsFormat.Add(new ChampFormat("InfoENC", 6, 0, DbType.String, null, null));
                    formatFichier.ChampsFormat.Add(new ChampFormat("InfoRTC", 7, 0, DbType.String, null, null));
                    // The file is decoded as Windows code page 1252.
                    fichier = new StreamReader(nomFichier, Encoding.GetEncoding(1252));

                    // A false result becomes an exception carrying the insert statement, which
                    // sends control to the catch that drops the new table.
                    if (!Etat.BaseArcanh.InsertionParFichierParFormat(String.Format(Requetes.INSERT_LIBELLE, NomTable), fichier, formatFichier, true))
                    {
                        throw new Exception(String.Format(Requetes.INSERT_LIBELLE, NomTable));
                    }
                    fichier.Close();
                }
            }
            catch (Exception ex)
            {
                // A table created here but not filled is dropped, so the next call loads the file again
                if (tableCreee)
                {
                    Etat.BaseArcanh.DropTable(String.Format(Requetes.DROP_TABLE, NomTable));
                }
                throw new Common.ArcanhException(ex, "InitialiserListeOfficiel");
            }
        }
        /// <summary>
        /// Liste des codes qu'il faut afficher pour un établissement
        /// </summary>
        /// <returns>liste des codes à afficher</returns>
        public static List<LibelleOfficiel> ListeActSpeMCOFiltre(EtablissementBase etab)
        {
            try
            {
                SABAseSrv saSrv = new SABAseSrv(SABAseSrv.TypeTableSAListe.ActSpecMCO);
                List<LibelleOfficiel> ListFiltree = new List<LibelleOfficiel>();
                List<LibelleOfficiel> ListComplete = saSrv.ObtenirLibellesSAOfficiel();

                // The list is narrowed only when SSR is the sole ENC activity (no HAD, no MCO). It
                // then keeps only "HORSSSR" entries if the establishment has MCO or HAD sanitary
                // activity, and is empty otherwise. Every other case returns the full list.
                if (etab.EncSSR == true && etab.EncHAD == false && etab.EncMCO == false)
                {
                    if (etab.SanitaireMCO == true || etab.SanitaireHAD == true)
                    {
                        foreach (LibelleOfficiel action in ListComplete)
                        {
                            if (action.Code == "HORSSSR")
                            {
                                ListFiltree.Add(action);
                            }
                        }
                    }
                }
                else
                {
                    return ListComplete;
                }
                return ListFiltree;
            }
            catch (Exception ex)
            {
                throw new Common.ArcanhException(ex, "ListeActSpeMCOFiltre");
            }
        }
        /// <summary>
        /// Liste des codes qu'il faut afficher pour un établissement
        /// </summary>
        /// <returns>liste des codes à afficher</returns>
        public static List<LibelleOfficiel> ListeActSpeSSRFiltre(EtablissementBase etab)
        {
            try
            {
                SABAseSrv saSrv = new SABAseSrv(SABAseSrv.TypeTableSAListe.ActSpecSSR);
                List<LibelleOfficiel> ListComplete = saSrv.ObtenirLibellesSAOfficiel();
                List<LibelleOfficiel> ListFiltree = new List<LibelleOfficiel>();

                // Without sanitary SSR the result is empty; with both SanitaireSSR and EncSSR the
                // full list is returned; with SanitaireSSR alone only the "HORSMCO" entries are
                // kept.
                if (etab.SanitaireSSR == true)
                {
                    if (etab.EncSSR == true)
                    {
                        return ListComplete;
                    }
                    foreach (LibelleOfficiel action in ListComplete)
                    {
                        if (action.Code == "HORSMCO")
                        {
                            ListFiltree.Add(action);
                        }
                    }
                }
                return ListFiltree;
            }
            catch (Exception ex)
            {
                throw new Common.ArcanhException(ex, "ListeActSpeMCOFiltre");
            }
        }
        #endregion Methodes Public

        #region Methodes Private
        /// <summary>
        /// Returns true only when this call found the table missing and created it; a false return
        /// from creation becomes an exception.
        /// </summary>
        private bool CreationTable()
        {
            bool isCreate = false;
            try
            {
                if (!Etat.BaseArcanh.VerificationTableExist(NomTable))
                {
                    if (!Etat.BaseArcanh.CreationNouvelleTable(String.Format(Requetes.CREATE_TABLE_LIBELLE, NomTable)))
                    {
                        throw new Exception(String.Format(DAL.MessageErreur.ERR_CREATION_TABLE, NomTable));
                    }
                    isCreate = true;
                }
            }
            catch (Exception ex)
            {
                throw new Common.ArcanhException(ex, "CreationTable");
            }
            return isCreate;
        }

        private List<LibelleOfficiel> TransformationListObjetMetier(List<List<object>> list)
        {
            List<LibelleOfficiel> listLibelle = new List<LibelleOfficiel>();
            try
            {
                // Rows are mapped in query order; one row that fails to convert aborts the whole
                // list.
                foreach (List<object> donnees in list)
                {
                    listLibelle.Add(TransformationEnObjetMetier(donnees));
                }
            }
            catch (Exception ex)
            {
                throw new Common.ArcanhException(ex, "TransformationListObjetMetier");
            }
            return listLibelle;
        }

        private LibelleOfficiel TransformationEnObjetMetier(List<object> donnees)
        {
            LibelleOfficiel libelle = new LibelleOfficiel();
            try
            {
                // Position 0 holds the row id; positions 1 to 8 follow the file's field order.
                // Convert.ToString returns an empty string for null and DBNull, so the Trim calls
                // do not throw on empty columns.
                libelle.Id = Convert.ToInt64(donnees[0]);
                libelle.Code = Convert.ToString(donnees[1]).Trim();
                libelle.Libelle = Convert.ToString(donnees[2]).Trim();
                libelle.NatureUoENC = Convert.ToString(donnees[3]).Trim();
                libelle.NatureUoRTC = Convert.ToString(donnees[4]).Trim();
                // DBNull becomes a null flag. Other values go through Convert.ToBoolean, which
                // accepts the strings "True" and "False" in any case and treats any non-zero
                // number as true.
                libelle.PresentENC = Convert.IsDBNull(donnees[5]) ? (bool?)null : Convert.ToBoolean(donnees[5]);
                libelle.PresentRTC = Convert.IsDBNull(donnees[6]) ? (bool?)null : Convert.ToBoolean(donnees[6]);
                libelle.InfoENC = Convert.ToString(donnees[7]).Trim();
                libelle.InfoRTC = Convert.ToString(donnees[8]).Trim();
            }
            catch (Exception ex)
            {
                throw new Common.ArcanhException(ex, "TransformationEnObjetMetier");
            }
            return libelle;
        }
        #endregion Methodes Private
    }
}
