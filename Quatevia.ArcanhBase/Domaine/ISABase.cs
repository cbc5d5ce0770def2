/*
 * Interface for a record with three identifiers, a root, an entered suffix and label, and a
 * read-only entered code.
 */
namespace Quatevia.ArcanhBase.Domaine
{
    public interface ISABase
    {
         long Id { get ; set; }
        long IdEtab { get; set; }
        long IdLibelle { get; set; }
        string RacineSA { get; set; }
        string CodeSASaisi { get;  }
        string SuffixeSaisi { get; set; }
        string LibelleSaisi { get; set; }

    }
}
