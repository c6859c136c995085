/*
 * Login screen controller. Awake sets up music, localized labels, the agreement toggle with its
 * timed warning, and the start and server buttons, and Start registers event handlers and
 * initializes Dir with the saved Uin. After agreement and server choice, pressing start either
 * sends the SDK account straight away on Android or opens AccountWidget, whose callback is
 * OnLoginReq. OnLoginReq saves the account, switches music and registers response handlers on the
 * returned Channel. LoginRes then opens role creation or requests the role list, and OnDestroy
 * undoes the registrations, uninitializes Dir and destroys the audio object.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

using System;
using System.Net.Sockets;

using Lannono.Logic.Login;
using Lannono.View;
using Lannono.DataMgr;
using Lannono.UI.Scene;
using Lannono.UI.Common;
using Lannono.UI.Base;
using Lannono.Base;
using Lannono.DataMgr.Wrapper;

using DG.Tweening;

using Herm;
using ProtoBuf;
using Lannono.Proto.CS;
using Lannono.Net;
using Lannono.Logic.Fight;

namespace Lannono.UI.Login
{
	public class Login : Base.Widget<Login>
	{
		private Text _serverNameText;
		private Text _uinText;
		private InputField _uinInputText;

		//背景音乐
		private AudioSource _audio;
		/// <summary>
		/// Holder created in Awake and parented to the camera. OnDestroy destroys it, and _audio
		/// goes with it.
		/// </summary>
		private GameObject _audioSource;

		/// <summary>
		/// _acc, _loginTime and _sign are filled only by OnSDKLogin. _loginTime and _sign go out
		/// with every login request.
		/// </summary>
		private string _acc = "";
		private string _loginTime = "";
		private string _sign = "";

		private Toggle _isAgreeProtocol;
		private Button _protocol;
		private Button _privacy;
		private Transform _tip;
		private Lannono.Base.Timer _timerClock;
		/// <summary>
		/// Ticks left before TimeClock hides the agreement tip. It is set to 3 when start is
		/// pressed without agreement.
		/// </summary>
		private int _time;
		public override void Awake()
		{
			if (Application.platform == RuntimePlatform.Android)
            {
				SDKManager.Init();
			}

            //创建音源
            _audioSource = new GameObject("AudioSource");
            Utils.SetParent(Lannono.Base.SingletonBehaviour<CameraController>.Instance.transform,_audioSource.transform);
            _audio = _audioSource.AddComponent<AudioSource>();
            
            Utils.FindComponent<Text>(transform,"Version").text=Language.GetStr("ui_version");
            Utils.FindComponent<Text>(transform,"Advice").text=Language.GetStr("ui_advice");
            Utils.FindComponent<Text>(transform,"Certificate").text=Language.GetStr("ui_certificate");
            Utils.FindComponent<Text>(transform,"Edition").text=string.Format(Language.GetStr("ui_edition"),PlayerPrefs.GetString("ClientVer",""));
            Utils.FindComponent<Text>(transform,"IsAgreeProtocol/Label/Protocol/Text").text=Language.GetStr("ui_protocol");
            Utils.FindComponent<Text>(transform,"Tip/Text").text=string.Format(Language.GetStr("ui_loginTip"),Language.GetStr("ui_protocol"));

            // Timer at 1000 ms that calls TimeClock to count down _time.
            _timerClock=Helper.TimerHeap.CreateTimer(1000, TimeClock, null, true);

			var btn = transform.Find("StartBtn");

			_isAgreeProtocol = Utils.FindComponent<Toggle>(transform, "IsAgreeProtocol");
			_isAgreeProtocol.onValueChanged.AddListener((isOn) => 
			{
				if (isOn)
				{
					_tip.gameObject.SetActive(false);
				}
			});
			// Setting isOn here runs the listener, which hides _tip, so _tip is assigned first.
			_tip = transform.Find("Tip");
			_isAgreeProtocol.isOn = true;

			_protocol = Utils.FindComponent<Button>(transform,"IsAgreeProtocol/Label/Protocol");
			_protocol.onClick.AddListener(OpenProtocol);

			_privacy = Utils.FindComponent<Button>(transform,"IsAgreeProtocol/Label/Privacy");
			_privacy.onClick.AddListener(OpenPrivacy);

			// The tip starts hidden whatever the toggle shows. It appears only when start is
			// pressed while the toggle is off.
			_tip.gameObject.SetActive(false);
			

			btn.GetComponent<Button>().onClick.AddListener(() =>
			{
				if(_isAgreeProtocol.isOn)
				{
					// Start does nothing while the user agreement or privacy panel is open.
					if(Base.Widget<UserAgreementWidget>.GetWidget()==null&&Base.Widget<PrivacyWidget>.GetWidget()==null)
					{
						// A Second of 0 in Dir's address means no server is chosen.
						if(Dir.Instance.Address().Second==0)
						{
							MessageBox.Open(Language.GetStr("ui_please_select_server"), null, "确认");
							return;
						}

                    	if(Application.platform==RuntimePlatform.Android)
                    	{
                    		// On Android the account comes from the SDK event, so _acc is sent. If
                    		// no SDK event has arrived, _acc is empty and OnLoginReq shows the
                    		// input prompt.
                    		OnLoginReq(_acc);
                    	}
						else
						{
							// On other platforms the user types an account in AccountWidget, which
							// calls back into OnLoginReq.
							var acc = Base.Widget<AccountWidget>.Create("");
							acc.SinkWidget(false);
							acc.Init(OnLoginReq);
						}
						
					}
				}
				else
				{
					_tip.gameObject.SetActive(true);
					_time=3;
				}
			});

			btn = transform.Find("LastArea");
			btn.GetComponent<Button>().onClick.AddListener(OnOpenDir);

			btn = btn.Find("Text");
			_serverNameText = btn.GetComponent<Text>();
			// _uinText refers to the same Text component as _serverNameText.
			_uinText = btn.GetComponent<Text>();

			PlayLoginMusic("Audio/Music/Opening");

			// Restores the last chosen server, or 0 when none was saved.
			Dir.Instance.CurServerId = PlayerPrefs.GetInt("DefaultServerID", 0);
		}

		public override void Start()
		{
			base.Start();

			// The stored int is cast to uint, so a negative saved value becomes a large one. It is
			// 0 when the key is absent.
			var uin = (uint)PlayerPrefs.GetInt("Uin");

            Lannono.Base.EvtDispatcher.Register((int) EventDefine.DIR_REFRESH, OnEvtRefresh);
            Lannono.Base.EvtDispatcher.Register((int) EventDefine.ROLE_LIST_RES, OnRoleListRes);
			
            Lannono.Base.EvtDispatcher.Register((int)EventDefine.ON_SDK_EVENT, OnSDKLogin);

            try
            {
                // Only SocketException is caught here and shown in a message box. Other exceptions
                // propagate out of Start.
                Dir.Instance.Init(uin);
            }
            catch (SocketException e)
            {
                MessageBox.Open(e.Message, null, "确认");
            }

            Lannono.Base.EvtDispatcher.Dispatch((int)EventDefine.SWITCH_DIR_CAMERA);
		}

		public override void OnDestroy()
		{
			base.OnDestroy();
			Dir.Instance.UnInit();

			// Channel is assigned in OnLoginReq, so removal runs only if a login request returned
			// a channel.
			if (Channel != null)
			{
				Channel.Remove((int) MessageID.ID_LoginRes, OnLoginRes);
				Channel.Remove((int) MessageID.ID_LoginEnterRes, OnLoginEnterRes);
			}

			Lannono.Base.EvtDispatcher.Remove((int) EventDefine.DIR_REFRESH, OnEvtRefresh);
			Lannono.Base.EvtDispatcher.Remove((int) EventDefine.ROLE_LIST_RES, OnRoleListRes);
			Lannono.Base.EvtDispatcher.Remove((int)EventDefine.ON_SDK_EVENT, OnSDKLogin);
			UnityEngine.GameObject.Destroy(_audioSource);
		}

		/// <summary>
		/// Each tick while the tip is shown decrements _time. Starting from 3, the values run
		/// 3→2→1→0, and the fourth tick sees 0 and hides the tip.
		/// </summary>
		private void TimeClock(object obj)
		{
			if(IsActive&&_tip.gameObject.activeSelf)
			{
				if(_time<=0)
				{
					_tip.gameObject.SetActive(false);
				}
				_time--;
			}
		}
		/// <summary>
		/// Hides the privacy panel, then shows the user agreement panel or creates it, so the two
		/// panels replace each other rather than stack.
		/// </summary>
		private void OpenProtocol()
		{
			PrivacyWidget privacy=Base.Widget<PrivacyWidget>.GetWidget();
			UserAgreementWidget protocol = Base.Widget<UserAgreementWidget>.GetWidget();
			if(privacy!=null)
			{
				privacy.SetActive(false);
			}

			if(protocol!=null)
			{
				protocol.SetActive(true);
			}
			else
			{
				Base.Widget<UserAgreementWidget>.Create("").SinkWidget(false);
			}
		}

		/// <summary>
		/// Mirror of OpenProtocol: hides the agreement panel, then shows or creates the privacy
		/// panel.
		/// </summary>
		private void OpenPrivacy()
		{
			PrivacyWidget privacy=Base.Widget<PrivacyWidget>.GetWidget();
			UserAgreementWidget protocol = Base.Widget<UserAgreementWidget>.GetWidget();			

			if(protocol!=null)
			{
				protocol.SetActive(false);
			}

			if(privacy!=null)
			{
				privacy.SetActive(true);
			}
			else
			{
				Base.Widget<PrivacyWidget>.Create("").SinkWidget(false);
			}
		}
		private void OnEvtRefresh(object param)
		{
			OnRefresh();
		}

		protected override void OnRefresh()
		{
			_serverNameText.text = Dir.Instance.ServerName();
		}

		//获取Uin
		public uint Uin()
		{
			uint uin =0;
			var text = transform.Find("Account/InputField_user/Text");
			if (text != null)
			{
				string _text = text.GetComponent<Text>().text;
				if (_text!="") 
				{
					uin=uint.Parse(_text);
				}
			}
			return uin;
		}
		public string UName()
		{
			return SystemInfo.deviceUniqueIdentifier;
		}

		//服务器选择
		private void OnOpenDir()
		{
            // With no server groups loaded, the click re-runs the directory request instead of
            // opening the list. A later click opens the list once groups exist.
            if (Dir.Instance.ServerDataGroups.Count < 1)
            {
				uint uin = (uint)PlayerPrefs.GetInt("Uin");
				Dir.Instance.UnInit();
				Dir.Instance.Init(uin);
				return;
            }
            Base.Widget<LoginTopWidget>.Create("Common/TopWidget").SinkWidget(false);
            Base.Widget<ServerListWidget>.Create("").SinkWidget(false);
        }

		private void OnSDKLogin(object obj)
        {
			// Expects the payload as account, time and sign joined by '-'. Fewer than three parts
			// throws IndexOutOfRangeException, and a '-' inside a part shifts the fields.
			string[] param=(obj as string).Split('-');
			_acc=param[0];
			_loginTime=param[1];
			_sign=param[2];
			Debug.LogError("帐号:" + param[0] + "  登录时间" + param[1]);
        }

		public void OnLoginReq(string acc)
		{
			// An empty account stops here, before anything is saved.
			if(acc=="")
            {
				MessageBox.Open(Language.GetStr("ui_please_input_uint"), null, "确认");
				return;
			}

			Debug.LogError(_acc + "  " + acc);

			// Saved before the server check, so AccountLoginWidget prefills it next time even when
			// no request goes out.
			PlayerPrefs.SetString("Account",acc);

			if (Dir.Instance.Address().Second == 0)
			{
				MessageBox.Open(Language.GetStr("ui_please_select_server"), null, "确认");
				return;
			}

			PlayLoginMusic("Audio/Music/Select");

			// A null Channel means no request was sent. No handlers are registered, and OnDestroy
			// then skips removal.
			Channel = Singleton<Logic.Login.Login>.Instance.LoginReq(acc, _loginTime, _sign);
			if (Channel == null)
			{
				Debug.LogError(Channel == null);
				return;
			}

			Channel.Register((int) MessageID.ID_LoginRes, OnLoginRes);
			Channel.Register((int) MessageID.ID_LoginEnterRes, OnLoginEnterRes);
		}
		private void OnLoginRes(MsgBody mb, int extId)
		{
			Debug.Log("Recceive LoginRes");

			LoginRes rsp = mb.GetValue<LoginRes>(extId);

			// An active_role_id of 0 sends the account to role creation. Any other value requests
			// the role list.
			if (rsp.active_role_id == 0)
			{
				Base.Widget<RoleCreateWidget> rol = Base.Widget<RoleCreateWidget>.Create("");
				rol.PushLayoutEX(false);
			}
			else
			{
				Singleton<Player>.Instance.GetLoginRoleListReq();
			}
		}

		private void OnRoleListRes(object param)
		{
			// Pops any existing selection panel first, so a repeated response still leaves a
			// single panel.
			Base.Widget<RoleSelectWidget>.GetWidget()?.PopLayout();
			Base.Widget<RoleSelectWidget>.Create("").PushLayoutEX(false);
		}

		private void OnLoginEnterRes(MsgBody mb, int extId)
		{
			Debug.Log("Receive LoginEnterRes");
			LoginEnterRes rsp = mb.GetValue<LoginEnterRes>(extId);

			// Entering the game initializes the Scene singleton.
			Singleton<Logic.Fight.Scene>.Instance.Init();
		}

		private void PlayLoginMusic(string path)
		{
			// The first call writes defaults to PlayerPrefs: music on, volume 0.6. A stored Music
			// of 0 skips loading and playing the clip.
			if (!PlayerPrefs.HasKey("Music")) PlayerPrefs.SetInt("Music", 1);
            if (PlayerPrefs.GetInt("Music") != 0)
            {
                _audio.clip = Lannono.Base.ResourceMgr.Load<AudioClip>(path);
                _audio.loop = true;
                if (!PlayerPrefs.HasKey("MusicVolume")) PlayerPrefs.SetFloat("MusicVolume", 0.6f);
                _audio.volume = PlayerPrefs.GetFloat("MusicVolume");
                _audio.Play();
            }
        }
        //设置主相机
		public static void SetMainCamera()
		{
			// Copies the pose of the scene object named cameraPos onto the camera. GameObject.Find
			// returns null when no such object exists, and reading .transform then throws.
			Transform trans = GameObject.Find("cameraPos").transform;
			Lannono.Base.SingletonBehaviour<CameraController>.Instance.transform.position = trans.position;
			Lannono.Base.SingletonBehaviour<CameraController>.Instance.transform.rotation = trans.rotation;
		}
	}
}
