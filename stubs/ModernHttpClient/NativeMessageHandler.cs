// Stand-in for ModernHttpClient's NativeMessageHandler: on .NET the plain HttpClientHandler does the work.
using System.Net.Http;

namespace ModernHttpClient
{
    public class NativeMessageHandler : HttpClientHandler
    {
    }
}
