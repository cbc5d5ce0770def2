/*
 * Checks a forfait suffix: empty is accepted, otherwise it must parse as a non-zero integer of
 * exactly two characters.
 */
using System;

namespace Quatevia.Arcanh.Service
{
    public class UtilsSrv
    {
        /// <summary>
        /// Controle du suffixe forfait
        /// </summary>
        /// <param name="texte">le texte à controler</param>
        /// <returns></returns>
        public static bool ControlerSuffixe(string texte)
        {
            if (!string.IsNullOrEmpty(texte))
            {
                int suffixe = 0;
                // A failed parse leaves 0, so text and "00" are rejected; "07" passes, while "7"
                // and "123" fail on length.
                Int32.TryParse(texte, out suffixe);
                if (suffixe == 0)
                {
                    //Saisie text
                    return false;
                }
                else //numérique
                {
                    if (texte.Length == 1 || texte.Length > 2)
                        return false;
                }
            }
            return true;
        }
    }
}
