// Stand-in for the sign-in service's plug-in: the device client behaves as the dummy one here.
using GooglePlayGames.BasicApi;

namespace GooglePlayGames.Android
{
    public class AndroidClient : DummyClient { }
}
