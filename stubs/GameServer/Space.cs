// Stand-in for the game server: entering the role's scene and following its moves; the roles in one scene see each other.
using System.Collections.Generic;
using Herm;
using Lannono.Proto.CS;

namespace GameServer
{
    public partial class Server
    {
        // The scene each connection's client has entered completely (it shows that scene's units), by connection.
        private readonly Dictionary<Session, int> _inScene = new Dictionary<Session, int>();

        // SpaceEnterReq (no body) -> SpaceEnterRes: the role's scene and where it stands. The space id
        // carries the scene id in its high 32 bits (the client takes Utils.HighInt of it).
        private void OnSpaceEnterReq(Session session, MsgBody mb)
        {
            Role role = session.Role;
            if (role == null)
            {
                return;
            }
            LeaveSight(session);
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
            foreach (Session other in InSight(session))
            {
                Send(other, MsgNo.SpaceMoveRly, move, role.Id);
            }
        }

        // The role's client shows its scene: it sees the roles already there, and they see it.
        private void EnterSight(Session session)
        {
            _inScene[session] = session.Role.SceneId;
            foreach (Session other in InSight(session))
            {
                ShowRole(session, other.Role);
                ShowRole(other, session.Role);
            }
        }

        // The role leaves its scene (for another, a new login or a closed connection): it goes out of the others' view.
        private void LeaveSight(Session session)
        {
            foreach (Session other in InSight(session))
            {
                SpaceInvisibleTrap trap = new SpaceInvisibleTrap();
                trap.role_ids.Add(session.Role.Id);
                Send(other, MsgNo.SpaceInvisibleTrap, trap);
            }
            _inScene.Remove(session);
        }

        // The other connections whose clients show the scene this one's client shows.
        private List<Session> InSight(Session session)
        {
            List<Session> others = new List<Session>();
            int sceneId;
            if (_inScene.TryGetValue(session, out sceneId))
            {
                foreach (KeyValuePair<Session, int> other in _inScene)
                {
                    if (other.Key != session && other.Value == sceneId)
                    {
                        others.Add(other.Key);
                    }
                }
            }
            return others;
        }

        // The role's info and attributes, then its visibility where it stands, wearing its equipment.
        private static void ShowRole(Session session, Role role)
        {
            RoleInfoTrap infos = new RoleInfoTrap();
            infos.role_infos.Add(role.Info);
            RoleAttrTrap attrs = new RoleAttrTrap();
            attrs.role_attrs.Add(role.Attr);
            SpaceVisibleTrap visible = new SpaceVisibleTrap();
            VisibleInfo info = new VisibleInfo();
            info.id = role.Id;
            info.entity_type = (int)SpaceEntityType.Role;
            info.entity_val = role.Info.classes;
            info.pos = role.Pos;
            info.angle = role.Angle;
            info.equip_pos_ids.AddRange(WornEquips(role));
            visible.visible_infos.Add(info);
            Send(session, MsgNo.RoleInfoTrap, infos);
            Send(session, MsgNo.RoleAttrTrap, attrs);
            Send(session, MsgNo.SpaceVisibleTrap, visible);
        }
    }
}
