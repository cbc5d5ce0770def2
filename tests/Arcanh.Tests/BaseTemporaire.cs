using System;
using System.IO;
using System.Text;
using Quatevia.ArcanhBase.Domaine;
using Xunit;

// Etat est statique et partagé : les tests ne tournent pas en parallèle
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Arcanh.Tests
{
    /// <summary>
    /// Base de l'application dans un dossier temporaire, comme le programme la place : Etat.CheminArcanh est le
    /// dossier, la base est CheminArcanh + REP_BD + NOM_BD (App.config des tests), ouverte au premier accès à Etat.BaseArcanh.
    /// Le même dossier tient lieu de ressources (listes de libellés officiels écrites par Ecrire) ; logiciel ENC.
    /// </summary>
    public sealed class BaseTemporaire : IDisposable
    {
        public readonly string Dossier = Path.Combine(Path.GetTempPath(), "arcanh_" + Guid.NewGuid().ToString("N")) + Path.DirectorySeparatorChar;
        private readonly string _ressources = Etat.CheminRessources;

        public BaseTemporaire(int annee = 2016)
        {
            Directory.CreateDirectory(Dossier);
            Etat.Annee = annee;
            Etat.CheminArcanh = Dossier;
            Etat.CheminRessources = Dossier;
            Etat.TypeLogicel = Etat.EnumTypeLogicel.ENC;
            Etat.ModifEnCours = false;
            Etat.BaseArcanh = null;
            Etat.Etablissement = null;
        }

        /// <summary>Fichier du dossier en Windows-1252 ; sans extension, liste de libellés officiels (.TXT)</summary>
        public void Ecrire(string nom, params string[] lignes)
        {
            File.WriteAllLines(Dossier + nom + (nom.Contains(".") ? "" : ".TXT"), lignes, Encoding.GetEncoding(1252));
        }

        /// <summary>Listes de libellés officiels d'une seule ligne sans objet</summary>
        public void SansObjet(params string[] listes)
        {
            foreach (string liste in listes)
                Ecrire(liste, "1;Sans objet;;;1;1;;");
        }

        public void Dispose()
        {
            Etat.ModifEnCours = false;
            Etat.CheminRessources = _ressources;
            Etat.BaseArcanh.FermetureBase();
            Etat.BaseArcanh = null;
            Etat.Etablissement = null;
            try { Directory.Delete(Dossier, true); } catch (IOException) { }
        }
    }
}
