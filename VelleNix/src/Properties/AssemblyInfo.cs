using System.Runtime.CompilerServices;

// The program, PRIRONORCloudCommon, the stand-in logger and the tests call internal members of the library. (The InternalsVisibleTo items of
// the csproj write nothing while GenerateAssemblyInfo is off.)
[assembly: InternalsVisibleTo("LORRIRIA")]
[assembly: InternalsVisibleTo("VelleNix.Tests")]
[assembly: InternalsVisibleTo("PRIRONORCloudCommon")]
[assembly: InternalsVisibleTo("LoggerDevice")]
[assembly: InternalsVisibleTo("LORRIRIA.Tests")]
