using System;
using System.Collections.Generic;
using System.Configuration;
using System.IO;
using System.Net;
using System.Text.RegularExpressions;
using Quatevia.ePmsiInfo.EnumParamEpmsi;

namespace Quatevia.ePmsiInfo
{
    /// <summary>
    /// Classe métier permettant de récupérer la liste des versions d'un logiciel auprès du serveur e-pmsi.
    /// Le proxy éventuel se renseigne par WebClient.Proxy avant la lecture de la liste.
    /// </summary>
    public class GetVersions : WebClient
    {
        private readonly string _application;
        private readonly StatutEtab _statut;
        private readonly ChampPMSI _champ;
        private readonly int _annee;
        private List<VersionLogiciel> _versions;

        /// <summary>
        /// Constructeur : paramètres de la demande, le serveur n'est interrogé qu'à la lecture de la liste
        /// </summary>
        public GetVersions(string application, StatutEtab statut, ChampPMSI champ, int annee)
        {
            _application = application;
            _statut = statut;
            _champ = champ;
            _annee = annee;
        }

        /// <summary>
        /// Versions disponibles, de la plus ancienne à la plus récente (vide si le serveur ne répond pas "OK").
        /// Une erreur de connexion est levée vers l'appelant.
        /// </summary>
        public List<VersionLogiciel> ListeVersionsLogiciel
        {
            get
            {
                if (_versions == null)
                {
                    _versions = ChargerVersions();
                }
                return _versions;
            }
        }

        /// <summary>
        /// Adresse de la demande : appSetting URL_EPMSI s'il est renseigné, sinon l'adresse de production
        /// </summary>
        private string RenseigneUrl()
        {
            string adresse = ConfigurationManager.AppSettings["URL_EPMSI"];
            if (string.IsNullOrEmpty(adresse))
                adresse = CstEPmsiInfo.paramUrl.adressPROD;
            return adresse + CstEPmsiInfo.paramUrl.application + Uri.EscapeDataString(_application) +
                   CstEPmsiInfo.paramUrl.annee + _annee +
                   CstEPmsiInfo.paramUrl.champPmsi + _champ +
                   CstEPmsiInfo.paramUrl.statutEtab + _statut;
        }

        /// <summary>
        /// Interroge le serveur : la première ligne vaut "OK", les suivantes donnent une version par ligne
        /// </summary>
        private List<VersionLogiciel> ChargerVersions()
        {
            List<VersionLogiciel> versions = new List<VersionLogiciel>();
            List<Version> numeros = new List<Version>();
            using (StringReader reader = new StringReader(DownloadString(RenseigneUrl())))
            {
                string line = reader.ReadLine();
                if (line == null || line.Trim().ToUpper() != "OK")
                    return versions;
                while ((line = reader.ReadLine()) != null)
                {
                    // Les lignes qui ne portent pas de numéro de version sont ignorées
                    Version numero;
                    if (!Version.TryParse(Regex.Replace(line, @"[^0-9.]", ""), out numero))
                        continue;
                    // Insertion triée : de la plus ancienne à la plus récente
                    int i = numeros.FindLastIndex(n => n <= numero) + 1;
                    numeros.Insert(i, numero);
                    versions.Insert(i, new VersionLogiciel { Version = line.Trim() });
                }
            }
            return versions;
        }
    }
}
