namespace Quatevia.ArcanhBase.DAL
{
    /// <summary>
    /// Messages d'erreur de la couche d'accès aux données ({0} : la table ou la requête en cause)
    /// </summary>
    public static class MessageErreur
    {
        public const string ERR_CREATION_TABLE = "Erreur lors de la création de la table {0}";
        public const string ERR_DROP_TABLE = "Erreur lors de la suppression de la table {0}";
        public const string ERR_INSERTION_TABLE = "Erreur lors de l'écriture dans la base : {0}";
    }
}
