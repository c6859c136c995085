// Stand-in for the game server: entering the role's scene and following its moves.
using Herm;
using Lannono.Proto.CS;

namespace GameServer
{
    public partial class Server
    {
        // SpaceEnterReq (no body) -> SpaceEnterRes: the role's scene and where it stands. The space id
        // carries the scene id in its high 32 bits (the client takes Utils.HighInt of it).
        private void OnSpaceEnterReq(Session session, MsgBody mb)
        {
            Role role = session.Role;
            if (role == null)
            {
                return;
            }
            SpaceEnterRes res = new SpaceEnterRes();
            res.space_info = new SpaceInfo();
            res.space_info.id = (ulong)(uint)role.SceneId << 32;
            res.space_info.pos = role.Pos;
            res.space_info.angle = role.Angle;
            Send(session, MsgNo.SpaceEnterRes, res);
        }

        // SPACE_MOVE_RLY: the role now stands (or is heading) at dest_pos; the next enter puts it there.
        private void OnSpaceMoveRly(Session session, MsgBody mb)
        {
            Role role = session.Role;
            SpaceMoveRly move = mb.GetValue<SpaceMoveRly>(MsgNo.SpaceMoveRly);
            if (role == null || move == null || move.id != role.Id || move.dest_pos == null)
            {
                return;
            }
            role.Pos = move.dest_pos;
            role.Angle = move.angle;
        }
    }
}
