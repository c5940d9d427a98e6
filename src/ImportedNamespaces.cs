// Namespaces that the game's files import but that hold nothing here.
namespace Evvezo.PianoChallenge.Song
{
}

namespace Evvezo.PianoTaps
{
}
