#region Using
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SQLite;
using System.IO;
using System.Text.RegularExpressions;
using Quatevia.ArcanhBase.Common;
using Quatevia.ArcanhBase.Domaine;
#endregion

namespace Quatevia.ArcanhBase.DAL
{
    /// <summary>
    /// Accès à la base SQLite d'Arcanh : une seule connexion, ouverte au premier besoin (le fichier et
    /// son répertoire sont alors créés) et rouverte après FermetureBase. Les champs d'un FormatFichier
    /// sont liés comme paramètres @Nom de la requête, sans tenir compte de la casse.
    /// </summary>
    public class GestionBase
    {
        #region Membres
        private FileInfo _fichierBase;
        private SQLiteConnection _connexion;
        private SQLiteTransaction _transaction;
        #endregion

        #region Constructeurs
        public GestionBase(FileInfo fichierBase)
        {
            _fichierBase = fichierBase;
        }
        #endregion

        #region Accesseurs
        internal FileInfo FichierBase { get { return _fichierBase; } }

        private SQLiteConnection Connexion
        {
            get
            {
                if (_connexion == null)
                {
                    Directory.CreateDirectory(_fichierBase.DirectoryName);
                    // Sans pool : la fermeture libère réellement le fichier (SuppressionBase)
                    SQLiteConnection connexion = new SQLiteConnection(new SQLiteConnectionStringBuilder { DataSource = _fichierBase.FullName, Pooling = false }.ToString());
                    connexion.Open();
                    _connexion = connexion;
                }
                return _connexion;
            }
        }
        #endregion

        #region Base
        /// <summary>
        /// Crée le fichier de la base (et son répertoire) s'il n'existe pas
        /// </summary>
        public bool CreationBase()
        {
            try
            {
                FermetureBase();
                return Connexion.State == ConnectionState.Open;
            }
            catch (Exception ex)
            {
                LogManager.fatal("CreationBase " + _fichierBase.FullName + " : " + ex.Message);
                return false;
            }
        }

        /// <summary>
        /// Ferme la connexion (une transaction en cours est abandonnée) ; l'appel suivant la rouvre
        /// </summary>
        public void FermetureBase()
        {
            if (_transaction != null) _transaction.Dispose();
            _transaction = null;
            if (_connexion != null) _connexion.Dispose();
            _connexion = null;
        }

        public bool SuppressionBase()
        {
            try
            {
                FermetureBase();
                SQLiteConnection.ClearAllPools();
                if (File.Exists(_fichierBase.FullName)) File.Delete(_fichierBase.FullName);
                return true;
            }
            catch (Exception ex)
            {
                LogManager.fatal("SuppressionBase " + _fichierBase.FullName + " : " + ex.Message);
                return false;
            }
        }
        #endregion

        #region Tables
        /// <summary>
        /// Nom de table comparé sans tenir compte de la casse (DATA_STREAM / data_stream)
        /// </summary>
        public bool VerificationTableExist(string nomTable)
        {
            FormatFichier format = new FormatFichier();
            format.ChampsFormat.Add(new ChampFormat("Nom", 0, 0, DbType.String, nomTable, null));
            return SelectionCount("SELECT COUNT(*) FROM sqlite_master WHERE type = 'table' AND name = @Nom COLLATE NOCASE", format) > 0;
        }

        public bool CreationNouvelleTable(string requeteCreate)
        {
            return ExecuterRequete(requeteCreate);
        }

        public bool DropTable(string requeteDrop)
        {
            return ExecuterRequete(requeteDrop);
        }
        #endregion

        #region Requêtes
        /// <summary>
        /// Requête sans résultat : vrai si elle s'est exécutée, même sans ligne touchée ; faux sur erreur SQL
        /// </summary>
        public bool ExecuterRequete(string requete, FormatFichier parametres = null)
        {
            try
            {
                Executer(requete, parametres, cmd => cmd.ExecuteNonQuery());
                return true;
            }
            catch (Exception)
            {
                return false;
            }
        }

        /// <summary>
        /// INSERT ou UPDATE avec paramètres
        /// </summary>
        public bool Insertion(string requete, FormatFichier parametres)
        {
            return ExecuterRequete(requete, parametres);
        }

        /// <summary>
        /// Une exécution par ligne non vide du fichier (champs séparés par ';') : chaque champ prend la
        /// valeur de sa Position dans la ligne, ou sa Valeur si Position = -1.
        /// Avec champVideNull, un champ vide vaut NULL.
        /// </summary>
        public bool InsertionParFichierParFormat(string requete, StreamReader fichier, FormatFichier format, bool champVideNull = false)
        {
            // Hors transaction, une transaction locale regroupe les lignes
            bool transactionLocale = !TransactionExiste();
            try
            {
                if (transactionLocale) DemarrerTransaction();
                Executer(requete, null, cmd =>
                {
                    List<KeyValuePair<IChampFormat, SQLiteParameter>> liens = new List<KeyValuePair<IChampFormat, SQLiteParameter>>();
                    foreach (IChampFormat champ in format.ChampsFormat)
                    {
                        SQLiteParameter parametre = Lier(cmd, champ);
                        if (parametre != null) liens.Add(new KeyValuePair<IChampFormat, SQLiteParameter>(champ, parametre));
                    }
                    string ligne;
                    while ((ligne = fichier.ReadLine()) != null)
                    {
                        if (ligne.Trim().Length == 0) continue;
                        string[] champs = ligne.Split(';');
                        foreach (KeyValuePair<IChampFormat, SQLiteParameter> lien in liens)
                        {
                            object valeur = lien.Key.Position < 0 ? lien.Key.Valeur : (lien.Key.Position < champs.Length ? champs[lien.Key.Position] : null);
                            if ("".Equals(valeur) && (champVideNull || lien.Key.TypeDonnees != DbType.String)) valeur = null;
                            lien.Value.Value = valeur ?? DBNull.Value;
                        }
                        cmd.ExecuteNonQuery();
                    }
                    return 0;
                });
                if (transactionLocale) ValiderTransaction();
                return true;
            }
            catch (Exception)
            {
                if (transactionLocale) AnnulerTransaction();
                return false;
            }
        }

        /// <summary>
        /// Une liste de valeurs par ligne, dans l'ordre des colonnes ; NULL vaut DBNull.Value
        /// </summary>
        public List<List<object>> Selection(string requete, FormatFichier parametres = null)
        {
            return Executer(requete, parametres, cmd =>
            {
                List<List<object>> lignes = new List<List<object>>();
                using (SQLiteDataReader lecteur = cmd.ExecuteReader())
                {
                    while (lecteur.Read())
                    {
                        List<object> ligne = new List<object>();
                        for (int i = 0; i < lecteur.FieldCount; i++) ligne.Add(lecteur.GetValue(i));
                        lignes.Add(ligne);
                    }
                }
                return lignes;
            });
        }

        /// <summary>
        /// Première colonne de la première ligne, null s'il n'y a pas de ligne
        /// </summary>
        public object SelectionScalar(string requete, FormatFichier parametres = null)
        {
            return Executer(requete, parametres, cmd => cmd.ExecuteScalar());
        }

        public long SelectionCount(string requete, FormatFichier parametres = null)
        {
            return Convert.ToInt64(SelectionScalar(requete, parametres));
        }
        #endregion

        #region Transactions
        public bool TransactionExiste()
        {
            return _transaction != null;
        }

        /// <summary>
        /// SQLite n'imbrique pas les transactions : sans effet si une transaction est déjà en cours.
        /// Verrou différé : la base reste libre jusqu'à la première requête de la transaction.
        /// </summary>
        public void DemarrerTransaction()
        {
            if (_transaction == null) _transaction = Connexion.BeginTransaction(true);
        }

        public void ValiderTransaction()
        {
            SQLiteTransaction transaction = _transaction;
            _transaction = null;
            if (transaction != null) using (transaction) transaction.Commit();
        }

        public void AnnulerTransaction()
        {
            SQLiteTransaction transaction = _transaction;
            _transaction = null;
            if (transaction != null) using (transaction) transaction.Rollback();
        }
        #endregion

        #region MethodesPrivees
        /// <summary>
        /// Exécute la requête (tracée) dans la transaction en cours ; une erreur SQL est tracée puis relancée
        /// </summary>
        private T Executer<T>(string requete, FormatFichier parametres, Func<SQLiteCommand, T> action)
        {
            LogManager.query(requete);
            try
            {
                using (SQLiteCommand cmd = new SQLiteCommand(requete, Connexion, _transaction))
                {
                    if (parametres != null)
                        foreach (IChampFormat champ in parametres.ChampsFormat)
                        {
                            SQLiteParameter parametre = Lier(cmd, champ);
                            if (parametre != null) parametre.Value = champ.Valeur ?? DBNull.Value;
                        }
                    return action(cmd);
                }
            }
            catch (Exception ex)
            {
                LogManager.fatal("Requête en erreur : " + requete + " - " + ex.Message);
                throw;
            }
        }

        /// <summary>
        /// Ajoute le paramètre @Nom sous le nom écrit dans la requête (SQLite distingue la casse) ;
        /// null si la requête ne l'emploie pas ou s'il est déjà lié (champ répété)
        /// </summary>
        private static SQLiteParameter Lier(SQLiteCommand cmd, IChampFormat champ)
        {
            Match nom = Regex.Match(cmd.CommandText, "[@:$]" + Regex.Escape(champ.Nom) + @"\b", RegexOptions.IgnoreCase);
            if (!nom.Success || cmd.Parameters.Contains(nom.Value)) return null;
            SQLiteParameter parametre = new SQLiteParameter(nom.Value, champ.TypeDonnees);
            cmd.Parameters.Add(parametre);
            return parametre;
        }
        #endregion
    }
}
