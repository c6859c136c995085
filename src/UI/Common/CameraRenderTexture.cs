/*
 * Renders an off-screen camera into a RawImage. Init creates the "rowCamera" GameObject and its
 * Camera only once. On each call it swaps in a new RenderTexture of the given size, releasing the
 * old one after detaching it from the camera, and shows that texture in the target image.
 * SetCamera needs Init to have run first, because it positions _rowCamera and sets the clear,
 * clip, culling and projection settings. OnDestroy is an ordinary method on this plain class, so
 * the owner must call it to release the texture and destroy the camera object.
 */
using UnityEngine;
using UnityEngine.UI;
using Lannono;
using Lannono.UI.Base;
using Lannono.DataMgr.Wrapper;
using Lannono.View;
using Lannono.View.Base;
using Lannono.Logic.Culture;

namespace Lannono.UI.Common
{
    public class CameraRenderTexture
    {
        private RawImage _model;

        public Camera _camera;
        private RenderTexture _tex;
        private GameObject _rowCamera;
        public void Init(RawImage targetImg,int width,int height)
        {  
            _model = targetImg;
            // The camera object is reused across Init calls, but each call makes a new texture;
            // the previous one is released here.
            if (_rowCamera == null)
            {
                _rowCamera = new GameObject();
                _rowCamera.name = "rowCamera";
                _camera = _rowCamera.AddComponent<Camera>();
            }
            if (_tex != null)
            {
                // The camera is detached before Release, so it never keeps rendering into a
                // texture that has been freed.
                _camera.targetTexture = null;
                _tex.Release();
                Object.Destroy(_tex);
            }
            _tex = new RenderTexture(width, height, 1);
            _camera.targetTexture = _tex;
            _model.texture = _tex;

            _camera.depth = 0;         
        }

        public void SetCamera(Vector3 postion, Quaternion rotate, int[] lays = null, bool isOrthographic = false, float size = 0)
        {
            _rowCamera.transform.localPosition = postion;
            _rowCamera.transform.localRotation = rotate;
            _rowCamera.transform.localScale = Vector3.one;

            _camera.clearFlags = CameraClearFlags.Color;
            _camera.farClipPlane = 1000;
            _camera.nearClipPlane = 0.01f;
            // In layerCullDistances, 0 means use the far clip plane (1000 here). Each listed layer
            // gets a cull distance of 1 unit. For example, lays {8} culls layer-8 objects farther
            // than 1 unit away. Layer values must be 0 to 31 to index this array.
            float[] distance = new float[32];
            if (lays != null)
            {
                foreach (int lay in lays)
                {
                    distance[lay] = 1;
                }
            }
            _camera.layerCullDistances = distance;

            // In orthographic mode, size is the orthographic half-height. Otherwise it is the
            // vertical field of view in degrees.
            if (isOrthographic)
            {
                _camera.orthographic = true;
                _camera.orthographicSize = size;
            }
            else
            {
                _camera.fieldOfView = size;
            }
        }

        public void OnDestroy()
        {
            if (_tex != null)
            {
                // The camera may already be gone, so only the texture is released in that case.
                if (_camera != null)
                    _camera.targetTexture = null;
                _tex.Release();
                Object.Destroy(_tex);
                _tex = null;
            }
            if (_rowCamera != null)
            {
                Object.Destroy(_rowCamera);
                _rowCamera = null;
            }
        }    
    }
}
