/*
 * Interface for a file format described as a list of field formats.
 */
using System.Collections.Generic;

namespace Quatevia.ArcanhBase.Domaine
{
    public interface IFormatFichier
    {
        List<IChampFormat> ChampsFormat{get; set;}
    }
}
