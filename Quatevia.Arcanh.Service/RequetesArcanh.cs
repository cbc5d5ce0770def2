/*
 * SQL text for the establishment table and for each section table, used as constants by the
 * services. Each table has create, select, insert, update and delete statements. Values are bound
 * through @-named parameters, and the calling code must supply those exact names. The create
 * statements use IF NOT EXISTS, so running them against an existing table is harmless.
 */
namespace Quatevia.Arcanh.Service
{
    /// <summary>
    /// Requêtes SQL des tables propres à ARCAnH ENC (établissements, SAMT, SAC MCO, SA intervenants, SAMT métiers).
    /// Les valeurs sont passées en paramètres (@Nom).
    /// </summary>
    public static class RequetesArcanh
    {
        #region Etablissement
        public const string ETABLISSEMENT_TABLE = "ETABLISSEMENT";
        /// <summary>
        /// Finess is limited to 9 characters and, like Statut, Annee and TypeLogiciel, cannot be
        /// null.
        /// </summary>
        public const string ETABLISSEMENT_CREATE_TABLE = "CREATE TABLE IF NOT EXISTS ETABLISSEMENT (Id INTEGER PRIMARY KEY AUTOINCREMENT, Finess VARCHAR(9) NOT NULL, RaisonSociale VARCHAR(255), Statut INTEGER NOT NULL, Annee INTEGER NOT NULL, SanitaireMCO BOOLEAN, SanitaireSSR BOOLEAN, SanitaireHAD BOOLEAN, SanitairePSY BOOLEAN, EncMCO BOOLEAN, EncSSR BOOLEAN, EncHAD BOOLEAN, EnquetePSY BOOLEAN, TypeLogiciel INTEGER NOT NULL)";
        public const string ETABLISSEMENT_SELECT = "SELECT Id, Finess, RaisonSociale, Statut, Annee, SanitaireMCO, SanitaireSSR, SanitaireHAD, SanitairePSY, EncMCO, EncSSR, EncHAD, EnquetePSY, TypeLogiciel FROM ETABLISSEMENT ORDER BY Id";
        public const string ETABLISSEMENT_INSERT = "INSERT INTO ETABLISSEMENT (Finess, RaisonSociale, Statut, Annee, SanitaireMCO, SanitaireSSR, SanitaireHAD, SanitairePSY, EncMCO, EncSSR, EncHAD, EnquetePSY, TypeLogiciel) VALUES (@FINESS, @RaisonSociale, @Statut, @Annee, @SanitaireMCO, @SanitaireSSR, @SanitaireHAD, @SanitairePSY, @EncMCO, @EncSSR, @EncHAD, @EnquetePSY, @TypeLogiciel)";
        public const string ETABLISSEMENT_UPDATE = "UPDATE ETABLISSEMENT SET Finess=@FINESS, RaisonSociale=@RaisonSociale, Statut=@Statut, Annee=@Annee, SanitaireMCO=@SanitaireMCO, SanitaireSSR=@SanitaireSSR, SanitaireHAD=@SanitaireHAD, SanitairePSY=@SanitairePSY, EncMCO=@EncMCO, EncSSR=@EncSSR, EncHAD=@EncHAD, EnquetePSY=@EnquetePSY, TypeLogiciel=@TypeLogiciel WHERE Id=@ID";
        public const string ETABLISSEMENT_DELETE = "DELETE FROM ETABLISSEMENT WHERE Id = @ID";
        #endregion

        #region SA Intervenants
        public const string INTERVENANT_TABLE = "SA_INTERVENANT";
        public const string INTERVENANT_CREATE_TABLE = "CREATE TABLE IF NOT EXISTS SA_INTERVENANT (Id INTEGER PRIMARY KEY AUTOINCREMENT, IdEtab INTEGER NOT NULL, Code_Saisi VARCHAR(20) NOT NULL, Suffixe_Saisi VARCHAR(5), Libelle_Saisi VARCHAR(255), Type_Intervenant INTEGER, Suivi_Sejour INTEGER)";
        /// <summary>
        /// Returns the rows of one establishment in Id order, which with AUTOINCREMENT is the order
        /// of insertion.
        /// </summary>
        public const string INTERVENANT_SELECT = "SELECT Id, IdEtab, Code_Saisi, Suffixe_Saisi, Libelle_Saisi, Type_Intervenant, Suivi_Sejour FROM SA_INTERVENANT WHERE IdEtab = @IdEtab ORDER BY Id";
        public const string INTERVENANT_INSERT = "INSERT INTO SA_INTERVENANT (IdEtab, Code_Saisi, Suffixe_Saisi, Libelle_Saisi, Type_Intervenant, Suivi_Sejour) VALUES (@IdEtab, @Code_Saisi, @Suffixe_Saisi, @Libelle_Saisi, @Type_Intervenant, @Suivi_Sejour)";
        public const string INTERVENANT_UPDATE = "UPDATE SA_INTERVENANT SET IdEtab=@IdEtab, Code_Saisi=@Code_Saisi, Suffixe_Saisi=@Suffixe_Saisi, Libelle_Saisi=@Libelle_Saisi, Type_Intervenant=@Type_Intervenant, Suivi_Sejour=@Suivi_Sejour WHERE Id=@ID";
        public const string INTERVENANT_DELETE = "DELETE FROM SA_INTERVENANT WHERE Id = @ID";
        #endregion

        #region SAMT Métiers
        public const string TABLE_SAMTM = "SAMT_METIERS";
        public const string CREATION_TABLE_SAMTMetiers = "CREATE TABLE IF NOT EXISTS SAMT_METIERS (Id INTEGER PRIMARY KEY AUTOINCREMENT, IdEtab INTEGER NOT NULL, Code VARCHAR(20) NOT NULL, Suffixe VARCHAR(10), Libelle VARCHAR(255))";
        /// <summary>
        /// Unlike the other section selects, this one does not return IdEtab, so Code sits at index
        /// 1 and Libelle at index 3.
        /// </summary>
        public const string SELECTION_SAMTM = "SELECT Id, Code, Suffixe, Libelle FROM SAMT_METIERS WHERE IdEtab = @IdEtab ORDER BY Id";
        public const string INSERTION_SAMTM = "INSERT INTO SAMT_METIERS (IdEtab, Code, Suffixe, Libelle) VALUES (@IdEtab, @Code, @Suffixe, @Libelle)";
        public const string UPDATE_SAMTM = "UPDATE SAMT_METIERS SET IdEtab=@IdEtab, Code=@Code, Suffixe=@Suffixe, Libelle=@Libelle WHERE Id=@ID";
        /// <summary>
        /// Deletes all rows of an establishment, not a single row.
        /// </summary>
        public const string SUPPRIMER_SAMTM = "DELETE FROM SAMT_METIERS WHERE IdEtab = @IdEtab";
        #endregion

        #region SAMT
        public const string SAMT_TABLE = "SAMT";
        public const string SAMT_CREATE_TABLE = "CREATE TABLE IF NOT EXISTS SAMT (Id INTEGER PRIMARY KEY AUTOINCREMENT, IdEtab INTEGER NOT NULL, Code VARCHAR(20) NOT NULL, Suffixe VARCHAR(10), Libelle VARCHAR(255), type_samt INTEGER, mode_samt INTEGER, nature_uo VARCHAR(100))";
        /// <summary>
        /// Columns are read by index: the five common columns first, then type_samt, mode_samt and
        /// nature_uo at indexes 5 to 7.
        /// </summary>
        public const string SAMT_SELECT = "SELECT Id, IdEtab, Code, Suffixe, Libelle, type_samt, mode_samt, nature_uo FROM SAMT WHERE IdEtab = @IdEtab ORDER BY Id";
        public const string SAMT_INSERT = "INSERT INTO SAMT (IdEtab, Code, Suffixe, Libelle, type_samt, mode_samt, nature_uo) VALUES (@IdEtab, @Code, @Suffixe, @Libelle, @type_samt, @mode_samt, @nature_uo)";
        public const string SAMT_UPDATE = "UPDATE SAMT SET IdEtab=@IdEtab, Code=@Code, Suffixe=@Suffixe, Libelle=@Libelle, type_samt=@type_samt, mode_samt=@mode_samt, nature_uo=@nature_uo WHERE Id=@ID";
        /// <summary>
        /// Removes every SAMT of the establishment at once, as an overwriting import requires.
        /// </summary>
        public const string SAMT_DELETE_ETAB = "DELETE FROM SAMT WHERE IdEtab = @IdEtab";
        #endregion

        #region SAC MCO
        public const string SAC_MCO_TABLE = "SAC_MCO";
        public const string SAC_MCO_CREATE_TABLE = "CREATE TABLE IF NOT EXISTS SAC_MCO (Id INTEGER PRIMARY KEY AUTOINCREMENT, IdEtab INTEGER NOT NULL, Code VARCHAR(20) NOT NULL, Suffixe VARCHAR(10), Libelle VARCHAR(255), type_hospit INTEGER)";
        /// <summary>
        /// type_hospit comes at index 5, right after the five common columns that SA_ENCSrv reads.
        /// </summary>
        public const string SAC_MCO_SELECT = "SELECT Id, IdEtab, Code, Suffixe, Libelle, type_hospit FROM SAC_MCO WHERE IdEtab = @IdEtab ORDER BY Id";
        public const string SAC_MCO_INSERT = "INSERT INTO SAC_MCO (IdEtab, Code, Suffixe, Libelle, type_hospit) VALUES (@IdEtab, @Code, @Suffixe, @Libelle, @type_hospit)";
        public const string SAC_MCO_UPDATE = "UPDATE SAC_MCO SET IdEtab=@IdEtab, Code=@Code, Suffixe=@Suffixe, Libelle=@Libelle, type_hospit=@type_hospit WHERE Id=@ID";
        /// <summary>
        /// Runs from SupprimerParIdEtablissement, including before an import that overwrites
        /// existing data.
        /// </summary>
        public const string SAC_MCO_DELETE_ETAB = "DELETE FROM SAC_MCO WHERE IdEtab = @IdEtab";
        #endregion
    }
}
