
/*
 * Progress callback delegate and a file-type enum in which TYPE_FIC_ARCDESIGN and
 * TYPE_FIC_ARCHADES both equal LIGNE_COL_MNT, 1.
 */
namespace Quatevia.ArcanhBase.Service
{
    public delegate void RoutineProgression(int nbEtapes, int etapeEnCours, string message);
    public enum TYPE_FIC { LIGNE_MNT, LIGNE_COL_MNT, LIGNE_2CHAMPS_COL_MNT, TYPE_FIC_ARCDESIGN = LIGNE_COL_MNT, TYPE_FIC_ARCHADES = LIGNE_COL_MNT };
}
