/*
 * Camera piece: Play hides the main camera controller and creates a perspective camera at depth
 * 100, animated by the piece's controller. When the piece ends, Update re-enables the controller,
 * and OnDestroy removes the camera on the following frame, since Story checks IsOver before
 * calling Update.
 */
using Lannono.Base;
using Lannono.Proto.FM;
using Lannono.View;
using UnityEngine;

namespace Lannono.UI.Story
{
    class StoryCameraPiece :StoryPiece
    {
        GameObject _camera;

        public override void SetPiece(StoryPiecesData piece)
        {
            base.SetPiece(piece);
        }

        public override void Play()
        {
            SingletonBehaviour<CameraController>.Instance.gameObject.SetActive(false);
            _camera = new GameObject("StoryCamera");
            Camera cam = _camera.AddComponent<Camera>();
            // Limited to the default, terrain and story layers.
            cam.cullingMask = LayerName.DefaultMask | LayerName.TerrainMask | LayerName.StoryMask;
            cam.orthographic = false;
            // Depth 100 renders this camera after any lower-depth cameras.
            cam.depth = 100;

            Animator animator = _camera.AddComponent<Animator>();
            animator.runtimeAnimatorController = GetRAC();
        }

        public override void Update(float timer)
        {
            base.Update(timer);
            if (IsOver)
            {
                SingletonBehaviour<CameraController>.Instance.gameObject.SetActive(true);
            }
        }

        public override void OnDestroy()
        {
            base.OnDestroy();
            GameObject.Destroy(_camera);
        }
    }
}
