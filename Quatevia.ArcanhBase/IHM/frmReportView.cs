using System;
using System.Data;
using System.Drawing;
using System.IO;
using System.Net;
using System.Text.RegularExpressions;
using System.Windows.Forms;
using System.Xml;
using System.Xml.Xsl;

namespace Quatevia.ArcanhBase.IHM
{
    /// <summary>
    /// Rapport : le DataSet est transformé par une feuille XSLT en fichier HTML dans le répertoire de
    /// travail, puis le rapport est affiché en lecture seule
    /// </summary>
    public class frmReportView : Form
    {
        #region ** Propriétés

        public enum Module { Erreur, Personnalise, RapportImport, Import, Libelle }

        /// <summary>
        /// La feuille NomfichierXsltPerso, quand l'appelant en nomme une, quel que soit le module ; à défaut une feuille en tableau
        /// </summary>
        public Module ModuleRapport { get; set; }
        public string RepertoireTravail { get; set; }
        public DataSet DataSetXml { get; set; }
        public string Nomfichierhtml { get; set; }
        public string NomfichierXsltPerso { get; set; }
        public string NomDataTable { get; set; }
        public string TitreFenetre { get; set; }

        #endregion

        /// <summary>
        /// Feuille par défaut : les lignes de la table demandée en tableau, une colonne par champ
        /// </summary>
        private const string XSLT_TABLEAU =
            "<xsl:stylesheet version='1.0' xmlns:xsl='http://www.w3.org/1999/XSL/Transform'>" +
            "<xsl:param name='table'/><xsl:param name='titre'/><xsl:output method='html' encoding='utf-8'/>" +
            "<xsl:template match='/'><html><head><title><xsl:value-of select='$titre'/></title></head><body>" +
            "<h2><xsl:value-of select='$titre'/></h2><table border='1'>" +
            "<tr><xsl:for-each select='/*/*[local-name()=$table][1]/*'><th><xsl:value-of select='local-name()'/></th></xsl:for-each></tr>" +
            "<xsl:for-each select='/*/*[local-name()=$table]'><tr><xsl:for-each select='*'><td><xsl:value-of select='.'/></td></xsl:for-each></tr></xsl:for-each>" +
            "</table></body></html></xsl:template></xsl:stylesheet>";

        private TextBox txtRapport;

        public frmReportView()
        {
            this.txtRapport = new TextBox() { Multiline = true, ReadOnly = true, ScrollBars = ScrollBars.Both, WordWrap = false, Dock = DockStyle.Fill, Font = new Font(FontFamily.GenericMonospace, 9F) };
            this.Controls.Add(this.txtRapport);
            this.ClientSize = new Size(800, 550);
            this.StartPosition = FormStartPosition.CenterParent;
            this.Load += frmReportView_Load;
        }

        private void frmReportView_Load(object sender, EventArgs e)
        {
            try
            {
                this.Text = TitreFenetre;
                this.txtRapport.Text = TexteDuHtml(GenererHtml());
                this.txtRapport.Select(0, 0);
            }
            catch (Exception ex)
            {
                frmBase.AfficherException(ex, "Erreur à la génération du rapport");
            }
        }

        /// <summary>
        /// Applique la feuille XSLT au DataSet et écrit le fichier HTML ; renvoie son contenu
        /// </summary>
        private string GenererHtml()
        {
            XslCompiledTransform xslt = new XslCompiledTransform();
            if (!string.IsNullOrEmpty(NomfichierXsltPerso))
            {
                using (XmlReader lecteur = XmlReader.Create(File.OpenRead(NomfichierXsltPerso)))
                    xslt.Load(lecteur);
            }
            else
            {
                using (XmlReader lecteur = XmlReader.Create(new StringReader(XSLT_TABLEAU)))
                    xslt.Load(lecteur);
            }

            XsltArgumentList arguments = new XsltArgumentList();
            arguments.AddParam("table", "", NomDataTable ?? "");
            arguments.AddParam("titre", "", TitreFenetre ?? "");

            if (!Directory.Exists(RepertoireTravail)) Directory.CreateDirectory(RepertoireTravail);
            string fichierHtml = RepertoireTravail.TrimEnd('\\', '/') + "\\" + (string.IsNullOrEmpty(Nomfichierhtml) ? NomDataTable + ".html" : Nomfichierhtml);

            // écrit dans l'encodage que déclare la feuille
            using (MemoryStream html = new MemoryStream())
            {
                using (XmlReader donnees = XmlReader.Create(new StringReader(DataSetXml.GetXml())))
                    xslt.Transform(donnees, arguments, html);
                File.WriteAllBytes(fichierHtml, html.ToArray());
                html.Position = 0;
                return new StreamReader(html, xslt.OutputSettings.Encoding, true).ReadToEnd();
            }
        }

        /// <summary>
        /// Texte lisible du HTML : une ligne par ligne de tableau ou paragraphe, cellules séparées par des tabulations
        /// </summary>
        private static string TexteDuHtml(string html)
        {
            string texte = Regex.Replace(html, @"<(head|style|script)[^>]*>.*?</\1>", "", RegexOptions.Singleline | RegexOptions.IgnoreCase);
            texte = Regex.Replace(texte, @"\s+", " ");
            texte = Regex.Replace(texte, @"</(td|th)>", "\t", RegexOptions.IgnoreCase);
            texte = Regex.Replace(texte, @"<br\s*/?>|</(tr|p|div|h\d|li|table)>", "\r\n", RegexOptions.IgnoreCase);
            texte = Regex.Replace(texte, @"<[^>]+>", "");
            texte = Regex.Replace(texte, @" *(\r\n|\t) *", "$1");
            return WebUtility.HtmlDecode(texte).Trim();
        }
    }
}
