/*
 * Runs as a Windows service named Selvaren. On start it copies the UserID and Password app
 * settings into GlobalData and then starts a ServiceManager, which is stopped on stop.
 */
using System.Configuration;
using System.ServiceProcess;
using Selvaren.Service.Common;

namespace Selvaren.Service
{
    public class SelvarenService : ServiceBase
    {
        private ServiceManager _serviceManager = new ServiceManager();

        public SelvarenService()
        {
            ServiceName = "Selvaren";
        }

        protected override void OnStart(string[] args)
        {
            // The settings are copied before _serviceManager.Start(). A missing key gives null.
            GlobalData.UserID = ConfigurationManager.AppSettings["UserID"];
            GlobalData.Password = ConfigurationManager.AppSettings["Password"];
            _serviceManager.Start();
        }

        protected override void OnStop()
        {
            _serviceManager.Stop();
        }

        static void Main()
        {
            ServiceBase.Run(new SelvarenService());
        }
    }
}
