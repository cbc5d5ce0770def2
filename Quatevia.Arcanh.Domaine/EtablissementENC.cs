using Quatevia.ArcanhBase.Domaine;

namespace Quatevia.Arcanh.Domaine
{
    /// <summary>
    /// Etablissement de l'ENC : l'établissement de base et son statut
    /// </summary>
    public class EtablissementENC : EtablissementBase
    {
        #region Enumérations
        /// <summary>
        /// Valeurs dans l'ordre des libellés de l'écran d'identification (index de la liste + 1).
        /// </summary>
        public enum EnumStatutEtab
        {
            Public = 1,
            PrivéNonLucratif = 2,
            PrivéLucratif = 3,
            PrivéNonLucratifQQSS = 4
        }
        #endregion

        #region Accesseurs
        private EnumStatutEtab _statutEtab = EnumStatutEtab.Public;
        /// <summary>
        /// Le statut fixe aussi EtablissementPublic : seuls les établissements ex-DG / DAF (public et privé
        /// non lucratif ex-DG) le sont ; les ex-OQN ne sont pas concernés par les budgets annexes.
        /// </summary>
        public EnumStatutEtab StatutEtab
        {
            get { return _statutEtab; }
            set
            {
                _statutEtab = value;
                EtablissementPublic = (value == EnumStatutEtab.Public || value == EnumStatutEtab.PrivéNonLucratif);
            }
        }

        /// <summary>
        /// Etablissement courant (Etat.Etablissement, même Id) : colonne "Etablissement en cours" de l'écran d'identification
        /// </summary>
        public bool EtabCourant
        {
            get { return Etat.Etablissement != null && Etat.Etablissement.Id == Id; }
        }
        #endregion
    }
}
