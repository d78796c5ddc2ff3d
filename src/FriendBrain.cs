// The scripts' own namespace for the friend brain, named by the using lines of FootSound and
// GameManager; nothing in it is used yet.
namespace Assets.Scripts.FriendBrain
{
}
