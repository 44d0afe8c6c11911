// Stand-in for the ClickOnce launcher (System.Deployment.Application.ApplicationDeployment):
// Mono's System.Deployment.dll holds no types. The program counts as network deployed when it was
// started with an activation URL as its first argument, and that URL is the ActivationUri.
using System;

namespace System.Deployment.Application
{
    public class ApplicationDeployment
    {
        private readonly Uri activationUri;

        private ApplicationDeployment(Uri activationUri)
        {
            this.activationUri = activationUri;
        }

        public static bool IsNetworkDeployed
        {
            get { return urlDeActivacao() != null; }
        }

        public static ApplicationDeployment CurrentDeployment
        {
            get
            {
                Uri uri = urlDeActivacao();
                if (uri == null)
                    throw new InvalidOperationException("Application identity is not set.");
                return new ApplicationDeployment(uri);
            }
        }

        public Uri ActivationUri
        {
            get { return activationUri; }
        }

        private static Uri urlDeActivacao()
        {
            string[] args = Environment.GetCommandLineArgs();
            Uri uri;
            if (args.Length > 1 && Uri.TryCreate(args[1], UriKind.Absolute, out uri)
                    && (uri.Scheme == Uri.UriSchemeHttp || uri.Scheme == Uri.UriSchemeHttps || uri.Scheme == Uri.UriSchemeFile))
                return uri;
            return null;
        }
    }
}
