/*
 * Reads and saves the single LGG_RTC settings row of a facility in the Arcanh database, creating
 * the table on first use. ObtenirLGG_RTC binds the facility id, runs the selection query and turns
 * each returned row into an LGG_RTC through TransformationListObjetMetier and
 * TransformationEnObjetMetier, keeping only the first. Enregistrer writes the enum properties as
 * numeric text, and the reader maps those texts back to enum members, so both sides must agree on
 * the codes. Every failure is rethrown wrapped in an ArcanhException that names the method.
 */
using System;
using System.Collections.Generic;
using Quatevia.Arcanh.Domaine;
using Quatevia.ArcanhBase.Service;
using Quatevia.ArcanhBase.Domaine;
using Quatevia.ArcanhBase.DAL;
using Quatevia.ArcanhBase.Common;
using SpreadsheetGear;

namespace Quatevia.Arcanh.Service
{
    public class LGG_RTCSrv : ControlerSrv
    {
        /// <summary>
        /// Creation de l'objet LGG
        /// </summary>
        /// <param name="idEtab"></param>
        /// <returns></returns>
        public LGG_RTC ObtenirLGG_RTC(long idEtab)
        {
            // Stays null when no row matches, which is what callers receive for a facility with no
            // saved settings.
            LGG_RTC lgg = null;
            
            try
            {
                // Unlike CreationTable, the result of CreationNouvelleTable is not checked here,
                // and the selection below runs in either case.
                if (!Etat.BaseArcanh.VerificationTableExist(RequetesArcanh.LGG_RTC_TABLE))
                {
                    Etat.BaseArcanh.CreationNouvelleTable(RequetesArcanh.LGG_RTC_CREATION_TABLE);
                }

                FormatFichier fmt = new FormatFichier();

                //Format de l'etablissement
                fmt.ChampsFormat.Add(new ChampFormat("IdEtab", 0, 0, System.Data.DbType.Int64, idEtab));

                // Each row comes back as a list of column values in the order Id, IdEtab, Rest,
                // TypeRest, TypeBlanc, SectionAdmin, SectionService, and
                // TransformationEnObjetMetier reads them by that position.
                QuateviaList<LGG_RTC> list = TransformationListObjetMetier(Etat.BaseArcanh.Selection(RequetesArcanh.LGG_RTC_SELECTION, fmt));

                // If several rows exist for the facility, only the first one returned is used.
                if (list != null && list.Count > 0)
                {
                    lgg = list[0];
                }
            }
            catch (Exception e)
            {
                throw new ArcanhException(e, "ObtenirLGG_RTC");
            }
            return lgg;
        }
        
        /// <summary>
        /// Inserts when lgg.Id is -1 and updates the row with that Id otherwise. Both paths go
        /// through BaseArcanh.Insertion, and a false result becomes an exception naming the table.
        /// The table is created first if missing.
        /// </summary>
        public void Enregistrer(LGG_RTC lgg)
        {
            try
            {
                CreationTable();

                FormatFichier fmt = new FormatFichier();
                string requete = "";

                if (lgg.Id == -1)
                {
                    requete = RequetesArcanh.LGG_RTC_INSERTION;
                }
                else
                {
                    requete = RequetesArcanh.LGG_RTC_UPDATE;
                    // The ID parameter is added only for updates, ahead of the data fields.
                    fmt.ChampsFormat.Add(new ChampFormat("ID", 0, 0, System.Data.DbType.Int64, lgg.Id));
                }
                
                //Format de la table LGG_RTC
                fmt.ChampsFormat.Add(new ChampFormat("Rest", 0, 0, System.Data.DbType.String, lgg.Rest.GetHashCode()));            
                // Each enum goes through GetHashCode, which for an int-based enum is its numeric
                // value. The reader accepts only the texts 0 or 1 for Rest and both sections, and
                // 1 to 3 for TypeRest and TypeBlanc, so the enum values must keep those numbers.
                fmt.ChampsFormat.Add(new ChampFormat("TypeRest", 0, 0, System.Data.DbType.String, lgg.TypeRest.GetHashCode()));  
                fmt.ChampsFormat.Add(new ChampFormat("TypeBlanc", 0, 0, System.Data.DbType.String, lgg.TypeBlanc.GetHashCode()));
                fmt.ChampsFormat.Add(new ChampFormat("SectionAdmin", 0, 0, System.Data.DbType.String, lgg.ServiceAdmin.GetHashCode()));
                fmt.ChampsFormat.Add(new ChampFormat("SectionService", 0, 0, System.Data.DbType.String, lgg.ServiceHospit.GetHashCode()));
                fmt.ChampsFormat.Add(new ChampFormat("IdEtab", 0, 0, System.Data.DbType.Double, lgg.IdEtab));

                if (!Etat.BaseArcanh.Insertion(requete, fmt))
                {
                    throw new Exception(String.Format(MessageErreur.ERR_INSERTION_TABLE, RequetesArcanh.LGG_RTC_TABLE));
                }
            }
            catch (Exception e)
            {
                throw new ArcanhException(e, "Enregistrer.LGG_RTC");
            }
        }
        
        /// <summary>
        /// Creates the LGG_RTC table when it is absent and throws if creation reports failure. An
        /// existing table is left as it is.
        /// </summary>
        private void CreationTable()
        {
            try
            {
                if (!Etat.BaseArcanh.VerificationTableExist(RequetesArcanh.LGG_RTC_TABLE))
                {
                    if (!Etat.BaseArcanh.CreationNouvelleTable(RequetesArcanh.LGG_RTC_CREATION_TABLE))
                    {
                        throw new Exception(String.Format(MessageErreur.ERR_CREATION_TABLE, RequetesArcanh.LGG_RTC_TABLE));
                    }
                }
            }
            catch (Exception e)
            {
                throw new ArcanhException(e, "CreationTable TABLE_LGG_RTC");
            }
        }
        
        /// <summary>
        /// Maps one row by position, advancing indice once per column. A text that matches none of
        /// the listed codes leaves that property as the new LGG_RTC had it. For example, TypeRest
        /// "0" matches no branch. A short row or an unconvertible Id fails during conversion and is
        /// wrapped.
        /// </summary>
        private LGG_RTC TransformationEnObjetMetier(List<object> donnees)
        {
            LGG_RTC lgg = new LGG_RTC();
            try
            {
                int indice = 0;
                lgg.Id = Convert.ToInt64(donnees[indice++]);
                lgg.IdEtab = Convert.ToInt64(donnees[indice++]);

                //Obtenir le type de rest
                string rest = Convert.ToString(donnees[indice++]);
                if (rest == "0")
                {
                    lgg.Rest = LGG_RTC.EnumRest.NonDetermine;
                }
                else if (rest == "1")
                {
                    lgg.Rest = LGG_RTC.EnumRest.Rest;
                }

                //Obtenir le type de rest
                string typeRest = Convert.ToString(donnees[indice++]);
                if (typeRest == "1")
                {
                    lgg.TypeRest = LGG_RTC.EnumTypeRest.Assimilation17_16;
                }
                else if (typeRest == "2")
                {
                    lgg.TypeRest = LGG_RTC.EnumTypeRest.Assimilation17_20;
                }
                else if (typeRest == "3")
                {
                    lgg.TypeRest = LGG_RTC.EnumTypeRest.Assimilation18_30;
                }

                //Obtenir le type Blanc pour le LGG
                string typeBlanc = Convert.ToString(donnees[indice++]);
                if (typeBlanc == "1")
                {
                    lgg.TypeBlanc = LGG_RTC.EnumTypeBlanc.NouveauNe;
                }
                else if (typeBlanc == "2")
                {
                    lgg.TypeBlanc = LGG_RTC.EnumTypeBlanc.Prematurite;
                }
                else if (typeBlanc == "3")
                {
                    lgg.TypeBlanc = LGG_RTC.EnumTypeBlanc.Urgence;
                }

                //Obtenir le Service Administratif pour le LGG
                string sectionAdmin = Convert.ToString(donnees[indice++]);
                if (sectionAdmin == "0")
                {
                    lgg.ServiceAdmin = LGG_RTC.EnumServiceAdmin.MCO;
                }
                else if (sectionAdmin == "1")
                {
                    lgg.ServiceAdmin = LGG_RTC.EnumServiceAdmin.SSR;
                }
                
                //Obtenir le Service Hospitalier pour le LGG
                string sectionService = Convert.ToString(donnees[indice++]);
                if (sectionService == "0")
                {
                    lgg.ServiceHospit = LGG_RTC.EnumServiceHospit.MedecineAdulte;
                }
                else if (sectionService == "1")
                {
                    lgg.ServiceHospit = LGG_RTC.EnumServiceHospit.Obstetrique;
                }
            }
            catch (Exception e)
            {
                throw new ArcanhException(e, "TransformationEnObjetMetier");
            }
            return lgg;
        }

        /// <summary>
        /// Converts every row in order. One bad row aborts the whole list with an exception rather
        /// than being skipped.
        /// </summary>
        private QuateviaList<LGG_RTC> TransformationListObjetMetier(List<List<object>> list)
        {
            QuateviaList<LGG_RTC> aList = new QuateviaList<LGG_RTC>();
            try
            {
                foreach (List<object> donnees in list)
                {
                    aList.Add(TransformationEnObjetMetier(donnees));
                }
            }
            catch (Exception e)
            {
                throw new ArcanhException(e, "TransformationListObjetMetier");
            }
            return aList;
        }

        /// <summary>
        /// Returns the sequence value recorded for the LGG_RTC table through a scalar query. The
        /// cast requires the scalar to come back as a long, and no exception wrapping is applied
        /// here.
        /// </summary>
        public long DerniereSequence()
        {
            return (long)Etat.BaseArcanh.SelectionScalar(String.Format(Requetes.SELECT_SEQUENCE_TABLE, RequetesArcanh.LGG_RTC_TABLE));
        }
    }// Class
}
