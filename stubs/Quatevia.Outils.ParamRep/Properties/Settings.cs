// Stand-in : remplace les paramètres utilisateur (Properties.Settings) de la bibliothèque Quatevia.Outils.ParamRep,
// qu'on ne peut pas se procurer. Public, car le programme les lit depuis une autre assemblage.
using System;
using System.Configuration;

namespace Quatevia.Outils.ParamRep.Properties
{
    public sealed class Settings : ApplicationSettingsBase
    {
        private static Settings defaultInstance = (Settings)Synchronized(new Settings());

        public static Settings Default
        {
            get { return defaultInstance; }
        }

        /// <summary>Répertoire racine de travail choisi par l'utilisateur ("" : répertoire par défaut).</summary>
        [UserScopedSetting]
        [DefaultSettingValue("")]
        public string RepertoireTravail
        {
            get { return (string)this["RepertoireTravail"]; }
            set { this["RepertoireTravail"] = value; }
        }

        /// <summary>Valeur du paramètre dans la version précédente du programme ; null s'il n'y en a pas.
        /// Mono n'implémente pas la méthode de base : ses paramètres utilisateur ne sont pas rangés par version,
        /// il n'y a donc pas de valeur précédente distincte.</summary>
        public new object GetPreviousVersion(string propertyName)
        {
            try
            {
                return base.GetPreviousVersion(propertyName);
            }
            catch (NotImplementedException)
            {
                return null;
            }
        }
    }
}
