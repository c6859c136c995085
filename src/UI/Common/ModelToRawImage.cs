/*
 * Displays a role model in a UI RawImage through a render-texture camera. Init clears the previous
 * model and loads a new one through the overridable LoadModel. It then offsets the model by the
 * given position, sizes the texture to the RawImage, places the camera and can attach a
 * drag-rotation component. SetCamera, GetCamera, PlayAnimation and SetRotateAxis read state that
 * Init sets. Clear releases the model, its clone helper and the camera texture.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Lannono.Base;
using Lannono.UI.Base;
using Lannono.Proto.FM;
using Lannono.DataMgr;
using Lannono.Proto.CS;
using Lannono.Proto;
using Stopwatch = System.Diagnostics.Stopwatch;

namespace Lannono.UI.Common
{
	public class ModelToRawImage
	{
		public static Vector3 DefaultPos = Vector3.one * 1000;
		public static Vector3 DefaultCameraPos = new Vector3(0,2.2f,5);
        protected CameraRenderTexture _crt;
        protected Transform _model;
        protected int _curCount = 0;
        protected CloneRoleModel _crm;
        private RotateModelRawImage _rotateModelRawImage;
        private Vector3 _modelPos;
        
        public virtual void Init(ulong roleID, GameObject rawImage, Vector3 pos, float camerasize = 2.5f, bool canRotate=false, bool inTop = false)
        {
            Clear();
            _modelPos = pos;
            _model = LoadModel(roleID);
            // Returning here leaves the camera and rotation set up for no model, so calls that
            // depend on them are not ready.
            if (_model == null)
            {
                Debug.LogError("ModelToRawImage->Init->LoadModel null");
                return;
            }
            _model.position += _modelPos;
            RectTransform rect = rawImage.transform as RectTransform;
            // The camera wrapper is kept across Init calls; Clear releases its resources and Init
            // sets it up again.
            if (_crt == null)
            {
                _crt = new CameraRenderTexture();
            }            
            // The texture uses the rect size truncated to ints, so 300.6 × 400.2 gives 300 × 400.
            _crt.Init(rawImage.GetComponent<UnityEngine.UI.RawImage>(), (int)rect.rect.width, (int)rect.rect.height);
            // The first argument is the parent, as in the other Utils.SetParent calls, so the
            // camera becomes a child of the model.
            Utils.SetParent(_model, _crt._camera.transform);
            _crt.SetCamera(DefaultCameraPos, Quaternion.Euler(0, 180, 0), null, true, camerasize);//正交
            _crt._camera.farClipPlane = 100;
            // Perspective is forced after SetCamera, whatever mode that call set.
            _crt._camera.orthographic = false;
            if (canRotate)
            {
                _rotateModelRawImage = rawImage.GetComponent<RotateModelRawImage>();
                if (_rotateModelRawImage == null)
                {
                    _rotateModelRawImage = rawImage.AddComponent<RotateModelRawImage>();
                }
                // Detaching the camera lets the rotation component turn the model while the view
                // stays still.
                _crt._camera.transform.SetParent(null);
                _rotateModelRawImage.Init(_model.gameObject,null, inTop);
            }
        }

        public Transform GetModelTF()
        {
            return _model;
        }

        public void SetRotateAxis(Vector3 axis)
        {
           // Needs Init with canRotate true; otherwise _rotateModelRawImage is null.
           _rotateModelRawImage.SetAxis(axis);
        }

        protected virtual Transform LoadModel(ulong roleID)
        {
            _crm = new CloneRoleModel();            
            _crm.InitModel(roleID);
            return _crm.GetModelTF();
        }

        public void SetCamera(Vector3 pos, Quaternion rotate, float size = 60, bool isOrthographic=false)
        {
            _crt._camera.transform.SetParent(null);
            // The position is relative to the offset Init applied, and the far clip plane drops to
            // 10 from Init's 100.
            _crt.SetCamera(_modelPos+pos,rotate,null, isOrthographic, size);           
            _crt._camera.farClipPlane = 10;
		}

		public Camera GetCamera()
		{
			return _crt._camera;
		}

		public virtual void Clear()
		{
			if (_crt != null)
			{
				_crt.OnDestroy();
			}
			if (_crm != null)
			{
				_crm.Destroy();
				_crm = null;
			}
			if (_model != null)
			{
				// DestroyImmediate removes the model at once rather than at the end of the frame.
				GameObject.DestroyImmediate(_model.gameObject);
				_model = null;
			}
			
		}

		public void OnDisable()
		{
			if (_model != null)
			{
				_model.gameObject.SetActive(false);
			}
		}

		public void OnEnable()
		{
			if (_model != null)
			{
				_model.gameObject.SetActive(true);
			}
		}

		public void PlayAnimation(string amiName)
		{
			Animator ani = _model.GetComponent<Animator>();
			if (ani == null)
			{
				// Falls back to the first Animator among the children when the root has none.
				ani = _model.GetComponentInChildren<Animator>();
			}
			ani.Play(amiName);
		}
    }
}
