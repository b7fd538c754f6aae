/*
 * HttpClient handler taking all behaviour unchanged from ModernHttpClient's NativeMessageHandler.
 */
using ModernHttpClient;

namespace Misarex
{
    public class OkHttpNetworkHandler : NativeMessageHandler
    {
        public OkHttpNetworkHandler() : base()
        {

        }
    }
}
