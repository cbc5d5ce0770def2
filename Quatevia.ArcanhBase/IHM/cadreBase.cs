using System;
using System.Windows.Forms;
using Quatevia.ArcanhBase.Domaine;

namespace Quatevia.ArcanhBase.IHM
{
    /// <summary>
    /// Cadre de base de tous les écrans affichés dans le panneau de la fenêtre principale
    /// </summary>
    public class cadreBase : UserControl
    {
        #region ** Propriétés

        /// <summary>
        /// Vrai quand l'écran est désactivé (contrôles préalables non satisfaits)
        /// </summary>
        public bool CadreInactif { get; set; }

        #endregion

        #region ** Méthodes à surcharger par les écrans

        public virtual void ChargerEcran() { }

        public virtual bool EnregistrerSaisie() { return true; }

        public virtual bool VerifierSaisie() { return true; }

        public virtual bool Ajouter() { return true; }

        public virtual bool Supprimer() { return true; }

        public virtual void Imprimer() { }

        /// <summary>
        /// Abandonne la saisie en cours : l'écran est quitté sans enregistrer
        /// </summary>
        public virtual void AnnulerSaisie()
        {
            Etat.ModifEnCours = false;
        }

        #endregion

        #region ** Gestion des erreurs

        /// <summary>
        /// Affiche l'erreur : une ArcanhInfoException en information avec son titre, toute autre en erreur
        /// </summary>
        public void AfficherErreur(Exception ex)
        {
            frmBase.AfficherException(ex, null);
        }

        /// <summary>
        /// Trace l'erreur dans le journal avec son contexte puis l'affiche
        /// </summary>
        public void TraiterErreur(Exception ex)
        {
            frmBase.TraiterException(ex, this.Name);
        }

        public void TraiterErreur(Exception ex, string contexte)
        {
            frmBase.TraiterException(ex, this.Name + "." + contexte);
        }

        #endregion

        #region ** Suivi des modifications

        /// <summary>
        /// Toute saisie dans les contrôles (et leurs enfants) positionne Etat.ModifEnCours
        /// </summary>
        protected void GererEtatModif(Control conteneur)
        {
            foreach (Control c in conteneur.Controls)
            {
                if (c is TextBoxBase) c.TextChanged += controle_Modifie;
                else if (c is ComboBox) { ((ComboBox)c).SelectedIndexChanged += controle_Modifie; c.TextChanged += controle_Modifie; }
                else if (c is CheckBox) ((CheckBox)c).CheckedChanged += controle_Modifie;
                else if (c is RadioButton) ((RadioButton)c).CheckedChanged += controle_Modifie;
                else if (c is NumericUpDown) ((NumericUpDown)c).ValueChanged += controle_Modifie;
                else if (c is DateTimePicker) ((DateTimePicker)c).ValueChanged += controle_Modifie;
                else if (c is DataGridView) ((DataGridView)c).CellValueChanged += controle_Modifie;

                if (c.HasChildren && !(c is cadreBase)) GererEtatModif(c);
            }
        }

        private void controle_Modifie(object sender, EventArgs e)
        {
            Etat.ModifEnCours = true;
        }

        #endregion
    }
}
