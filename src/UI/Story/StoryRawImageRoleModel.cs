/*
 * Entity that carries a role id in a public field.
 */
using Lannono.View.Fight;

namespace Lannono.UI.Story
{
    public class StoryRawImageRoleModel : Entity
    {
        public ulong ID;
    }
}
