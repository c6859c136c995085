/*
 * Role piece: SetPiece builds a hidden StoryRole at the origin with the piece's model id, and Play
 * shows it at the recorded position with the piece's animator controller.
 */
using Lannono.Proto.FM;
using UnityEngine;

namespace Lannono.UI.Story
{
    public class StoryRolePiece : StoryPiece
    {
        private StoryRole _role;
        private Transform _roleTf;
        public override void SetPiece(StoryPiecesData piece)
        {
            base.SetPiece(piece);
            _roleTf = new GameObject("StoryRole").transform;
            _roleTf.position = Vector3.zero;
            _roleTf.rotation = Quaternion.Euler(0f, 0f, 0f);
            _role = new StoryRole();
            _role.SetGameObject(_roleTf.gameObject);
            _role.ModelID = _storyPiece.model_id;
            _roleTf.gameObject.SetActive(false);
            _role.SetLogicEntity(null);
        }

        public override void Play()
        {
            // Activated first, because GetComponentInChildren skips inactive objects by default.
            _roleTf.gameObject.SetActive(true);
            _roleTf.position = new Vector3(_storyPiece.pos_x, _storyPiece.pos_y, _storyPiece.pos_z);
            _role.gameObject.GetComponentInChildren<Animator>().runtimeAnimatorController = GetRAC();
        }

        public override void OnDestroy()
        {
            base.OnDestroy();
            // Destroys the role's GameObject when the story removes this piece.
            GameObject.Destroy(_role.gameObject);
        }
    }
}
