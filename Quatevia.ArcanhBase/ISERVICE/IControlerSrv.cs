using System;
using SpreadsheetGear;
using System.Data.SQLite;
using Quatevia.ArcanhBase.DAL;
using Quatevia.ArcanhBase.Common;
using Quatevia.ArcanhBase.Domaine;
using System.Windows.Forms;


namespace Quatevia.ArcanhBase.ISERVICE
{
    public interface IControlerSrv
    {

        /// <summary>
        ///  controle de format de ligne
        /// </summary>
        /// <param name="ligne"></param>
        /// <param name="longueur"></param>
        /// <returns></returns>
        bool controleformat(string ligne, int longueur);
        /// <summary>
        /// controle le délimiteur
        /// </summary>
        /// <param name="ligne"></param>
        /// <returns></returns>
        bool controledelimiteur(string ligne);

        /// <summary>
        /// controler le champ d'une ligne
        /// </summary>
        /// <param name="champ"></param>
        /// <returns></returns>
        bool controlechamp(ChampFormat champ);

        /// <summary>
        /// controler tout les champs d'une ligne à partir d'un format
        /// </summary>
        /// <param name="format"></param>
        /// <param name="ligne"></param>
        /// <returns></returns>
        bool controletousChamps(FormatFichier format, string ligne);

        /// <summary>
        /// controle de format de date
        /// </summary>
        /// <param name="date"></param>
        /// <returns></returns>
        bool controlDate(string date);

        /// <summary>
        /// controle de format de Decimal
        /// </summary>
        /// <param name="champ"></param>
        /// <returns></returns>
        bool controlDecimal(string champ);

        /// <summary>
        /// controle de format de SA
        /// </summary>
        /// <param name="Sa"></param>
        /// <returns></returns>
        bool controlFormatSa(string Sa);

        /// <summary>
        /// controle de format de l'identifiant de sejour
        /// </summary>
        /// <param name="ligne"></param>
        /// <param name="position"></param>
        /// <returns></returns>
        bool controlIdentifiantSejour(string ligne, int position);

        /// <summary>
        /// verifier que le champ n'est ni vide ni nul
        /// </summary>
        /// <param name="Champ"></param>
        /// <returns></returns>
        bool controlChampNonNull(string Champ);

        /// <summary>
        /// controler le nombre de champ de la ligne passée en parametres
        /// </summary>
        /// <param name="ligne"></param>
        /// <param name="nombrechamp"></param>
        /// <returns></returns>
        bool controleNombreChamp(string ligne, int nombrechamp);

        /// <summary>
        /// Returns a comparison result of the two dates, not a boolean check.
        /// </summary>
        int controleDeuxDates(DateTime dt1, DateTime dt2);


        /// <summary>
        /// Adds an error row to the control dataset; Bloquant marks an error that blocks the
        /// import, and nbligne is the line concerned.
        /// </summary>
        void AjouterErreurDsControl(ref Service.ImportFichier.dsControle dsctrl, string CodeControle, string LibControle, string Erreur, bool Bloquant, int nbligne);
    }
}
