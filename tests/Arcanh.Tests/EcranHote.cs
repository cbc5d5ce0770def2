using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;

namespace Arcanh.Tests
{
    /// <summary>
    /// Fenêtre hôte des écrans (sous Xvfb) et minuteur qui répond aux fenêtres modales dès leur ouverture : titre relevé une
    /// fois ; dans le choix de fichier, nom Fichier puis Ouvrir ; ailleurs fermée sur Reponse.
    /// </summary>
    internal sealed class EcranHote : IDisposable
    {
        public readonly Form Hote = new Form();
        public readonly List<string> Titres = new List<string>();
        public DialogResult Reponse = DialogResult.Yes;
        public string Fichier;
        public readonly List<Form> Vues = new List<Form>();
        private readonly Timer _repondeur = new Timer { Interval = 50 };

        public EcranHote()
        {
            _repondeur.Tick += delegate
            {
                Form f = Application.OpenForms.Cast<Form>().LastOrDefault(o => o.Modal && o.Visible);
                if (f == null) return;
                if (!Vues.Contains(f))
                {
                    Vues.Add(f);
                    Titres.Add(f.Text);
                }
                ComboBox nom = f.Controls.OfType<ComboBox>().FirstOrDefault(c => c.DropDownStyle == ComboBoxStyle.DropDown);
                if (nom == null) f.DialogResult = Reponse;
                else { nom.Text = Fichier; ((Button)f.AcceptButton).PerformClick(); }
            };
            _repondeur.Start();
            Hote.Show();
        }

        /// <summary>Ecran ouvert dans la fenêtre hôte (l'écran précédent est retiré)</summary>
        public T Ouvrir<T>(T uc) where T : Control
        {
            Hote.Controls.Clear();
            Hote.Controls.Add(uc);
            return uc;
        }

        /// <summary>Contrôle d'un écran par son nom</summary>
        public static T Champ<T>(Control parent, string nom) where T : Control
        {
            return (T)parent.Controls.Find(nom, true)[0];
        }

        /// <summary>Clic sur un bouton d'un écran, messages en attente traités</summary>
        public static void Cliquer(Control uc, string bouton)
        {
            Champ<Button>(uc, bouton).PerformClick();
            Application.DoEvents();
        }

        /// <summary>Minuteur arrêté, fenêtres restées ouvertes (hôte, rapports) fermées</summary>
        public void Dispose()
        {
            _repondeur.Dispose();
            foreach (Form f in Application.OpenForms.Cast<Form>().ToList()) f.Dispose();
        }
    }
}
