// Namespaces that gameplay files import without taking a type from them.
namespace Multiplayer
{
}

namespace Gameplay.Audio
{
}

namespace Skill
{
}
