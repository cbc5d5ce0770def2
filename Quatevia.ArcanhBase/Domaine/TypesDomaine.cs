/*
 * Shared domain types: two enums, an interface for a fixed-position field (name, position, length,
 * data type, check, value), and one for a field carrying a champPMSI code.
 */
using System.Data;

namespace Quatevia.ArcanhBase.Domaine
{
    public enum Statut { dgf, oqn, dgfoqn }
    public enum champPMSI { MCO, SSR, HAD, Indefini }


    public interface IChampFormat
    {
          string Nom { get; set; }
          int Position { get; set; }
          int Longueur { get; set; }
          DbType TypeDonnees { get; set; }
          string Controle { get; set; }
          object Valeur { get; set; }
    }
    public interface IChampPMSI
    {
        champPMSI Code { get; set; }
    }
}
