using System;
using System.IO;
using Quatevia.ArcanhBase.Domaine;
using Xunit;

// Etat est statique et partagé : les tests ne tournent pas en parallèle
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Arcanh.Tests
{
    /// <summary>
    /// Base de l'application dans un dossier temporaire, comme le programme la place : Etat.CheminArcanh est le
    /// dossier, la base est CheminArcanh + REP_BD + NOM_BD (App.config des tests), ouverte au premier accès à Etat.BaseArcanh.
    /// </summary>
    public sealed class BaseTemporaire : IDisposable
    {
        public readonly string Dossier = Path.Combine(Path.GetTempPath(), "arcanh_" + Guid.NewGuid().ToString("N")) + Path.DirectorySeparatorChar;

        public BaseTemporaire(int annee = 2016)
        {
            Directory.CreateDirectory(Dossier);
            Etat.Annee = annee;
            Etat.CheminArcanh = Dossier;
            Etat.BaseArcanh = null;
            Etat.Etablissement = null;
        }

        public void Dispose()
        {
            Etat.BaseArcanh.FermetureBase();
            Etat.BaseArcanh = null;
            Etat.Etablissement = null;
            try { Directory.Delete(Dossier, true); } catch (IOException) { }
        }
    }
}
