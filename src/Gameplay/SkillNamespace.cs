// The skill files import this namespace without taking a type from it.
namespace Skill
{
}
