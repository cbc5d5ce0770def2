using System;
using log4net;
using log4net.Config;
using System.IO;

namespace Quatevia.ArcanhBase.Common
{
    /// <summary>
    /// Classe implémentant l'écriture automatique dand le répertoire des logs apres un évènement dans Arcanh
    /// </summary>
    public class LogManager
    {
        private static readonly log4net.ILog traceLogger = log4net.LogManager.GetLogger("traceLogger");
        private static readonly log4net.ILog errorLogger = log4net.LogManager.GetLogger("errorLogger");
        private static readonly log4net.ILog queryLogger = log4net.LogManager.GetLogger("queryLogger");

        /// <summary>
        /// Méthode qui permet d'ecrire dans la trace appender (a ".log") après un évènement dans Arcanh
        /// </summary>
        /// <param name="message"></param>
        public static void trace(string message)
        {
            traceLogger.Debug(DateTime.Now.ToString("dd-MM-yyyy HH:mm") + " - " + message);
        }

        /// <summary>
        /// Méthode qui permet d'ecrire dans l'erreur appender (a ".err") après une erreur avérée dans Arcanh
        /// </summary>
        /// <param name="message"></param>
        public static void fatal(string message)
        {
            errorLogger.Fatal(DateTime.Now.ToString("dd-MM-yyyy HH:mm") + " - " + message);
        }

        /// <summary>
        /// Méthode qui permet d'ecrire dans la query appender (a ".query") chaque nouvelle requete créée dans Arcanh
        /// </summary>
        /// <param name="query"></param>
        public static void query(string query)
        {
            queryLogger.Info(DateTime.Now.ToString("dd-MM-yyyy HH:mm") + " - " + query);
        }

        /// <summary>
        /// Logs go to a year\month folder under the application data folder, e.g. "...\2015\03\".
        /// Each appender keeps a fixed file name there.
        /// </summary>
        static LogManager()
        {
            try
            {
                // Recuperer le repertoire des logs
                string cheminLog = System.Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData)
                    + System.Configuration.ConfigurationManager.AppSettings["REP_TRAVAIL"]
                    + System.Configuration.ConfigurationManager.AppSettings["REP_LOG"];

                cheminLog = cheminLog + @"" + DateTime.Now.Year + @"\" + DateTime.Now.Month.ToString("00") + @"\";
                if (!Directory.Exists(cheminLog)) Directory.CreateDirectory(cheminLog);

                // Must run before the appenders are listed, since it loads them from the
                // configuration file.
                XmlConfigurator.Configure();
                foreach (log4net.Appender.IAppender appender in traceLogger.Logger.Repository.GetAppenders())
                {
                    // Assumes each configured appender is a RollingFileAppender; otherwise the
                    // cast throws and the empty catch leaves logging as configured.
                    log4net.Appender.RollingFileAppender fileAppender = (log4net.Appender.RollingFileAppender)appender;
                    string nomFic = "";
                    if (fileAppender.Name == "traceAppender")
                        nomFic = "log-trace.txt";
                    else if (fileAppender.Name == "errorAppender")
                        nomFic = "log-error.txt";
                    else if (fileAppender.Name == "queryAppender")
                        nomFic = "log-query.txt";

                    // An appender with another name gets the folder path alone as its file name.
                    fileAppender.File = cheminLog + nomFic;
                    // The appender opens its file under the new path only when its options are activated again.
                    fileAppender.ActivateOptions();
                }
            }
            catch (Exception)
            {
            }
            
        }
    }
}
