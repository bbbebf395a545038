using GALRALIX.CADCAM.Setup;
using Microsoft.Tools.WindowsInstallerXml.Bootstrapper;

// Burn creates this class as the bootstrapper application (see BootstrapperCore.config).
[assembly: BootstrapperApplication(typeof(WebdownloaderBA))]
