// Stand-in for the sign-in service's plug-in: the multiplayer types the first commit's delegates name.
namespace GooglePlayGames.BasicApi.Multiplayer
{
    public class Invitation { }

    public class TurnBasedMatch { }
}
