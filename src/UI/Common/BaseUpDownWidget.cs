/*
 * Integer stepper widget. Awake looks up the child controls by path and registers for per-frame
 * updates, and Start wires the ±1 buttons, press-and-hold and typed input. Button and hold changes
 * go through OnAllocPoint, which clamps to MinNum..MaxNum unless NoDef, fires the callbacks and
 * redraws. Typed text goes through ChangeValue instead. While a button is held, Update repeats a
 * step every _frequency seconds. Subclasses override ShowNum and ReSetButton and decide what the
 * Inc10/Dec10 buttons do.
 */
using Lannono.UI.Base;
using System;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
namespace Lannono.UI.Common
{
	public class BaseUpDownWidget<T> : Widget<T> where T : Widget<T>, new()
	{
		public Action<int> OnValueChanged
		{
			get;
			set;
		}
		public Action OnMaxValueError
		{
			get;
			set;
		}
		public Action OnMinValueError
		{
			get;
			set;
		}
		public Action<string> OnEndEdit
		{
			get;
			set;
		}
		public int MaxNum
		{
			get;
			set;
		}
		public int MinNum
		{
			get;
			set;
		}
		public int FirstNum
		{
			get;
			set;
		}
		public int StepValue
		{
			get;
			set;
		}
		public int StepPer
		{
			get;
			set;
		}
		public bool NoDef
		{
			get;
			set;
		}
		public bool FirstInput
		{
			get;
			set;
		}
		/// <summary>
		/// Hold delay in seconds, passed to OnPointHold for both ±1 buttons.
		/// </summary>
		protected float _holdOnDelay = 1f;
		/// <summary>
		/// Seconds between repeated steps while held. The timer restarts at zero after each step,
		/// so there are at most about 20 steps per second and one per frame.
		/// </summary>
		protected float _frequency = 0.05f;
		private bool _bHoldOnInc;
		private bool _bHoldOnDec;
		protected InputField _txtNum;
		protected Text _txtInc10;
		protected Text _txtDec10;
		protected Button _inc;
		protected Button _dec;
		protected Button _inc10;
		protected Button _dec10;
		protected Image _icon;
		protected int _num;
		protected Sprite _sprite;
		protected float _timer;
		protected bool _couldInput;
		/// <summary>
		/// The setter neither clamps nor checks for change, and it always fires OnValueChanged,
		/// unlike OnAllocPoint.
		/// </summary>
		public int NowNum
		{
			get
			{
				return this._num;
			}
			set
			{
				this._num = value;
				this.ShowNum();
				if (this.OnValueChanged != null)
				{
					this.OnValueChanged(this._num);
				}
			}
		}
		/// <summary>
		/// A null sprite hides the icon; any other sprite shows it.
		/// </summary>
		public Sprite Sprite
		{
			get
			{
				return this._sprite;
			}
			set
			{
				this._sprite = value;
				if (this._sprite != null)
				{
					this._icon.gameObject.SetActive(true);
					this._icon.sprite = this._sprite;
				}
				else
				{
					this._icon.gameObject.SetActive(false);
				}
			}
		}
		public override void Awake()
		{
			// Each of these child paths must exist under the widget, because the results are used
			// without null checks.
			this._txtNum = Utils.FindComponent<InputField>(base.transform, "txtValue");
			this._txtNum.contentType = InputField.ContentType.IntegerNumber;
			this._txtInc10 = Utils.FindComponent<Text>(base.transform, "btnInc10/Text");
			this._txtDec10 = Utils.FindComponent<Text>(base.transform, "btnDec10/Text");
			this._inc = Utils.FindComponent<Button>(base.transform, "btnInc");
			this._dec = Utils.FindComponent<Button>(base.transform, "btnDec");
			this._inc10 = Utils.FindComponent<Button>(base.transform, "btnInc10");
			this._dec10 = Utils.FindComponent<Button>(base.transform, "btnDec10");
			this._icon = Utils.FindComponent<Image>(base.transform, "icon");
			this._icon.gameObject.SetActive(false);
			this._couldInput = true;
			this.NoDef = false;
			this._num = 0;
			this.FirstInput = false;
			WidgetHotFixMgr.Instance.AddToUpdate(this);
		}
		/// <summary>
		/// StepPer takes precedence and is read in hundredths of a percent of FirstNum, rounded up.
		/// For example, FirstNum 250 with StepPer 300 gives 7.5, which rounds to a step of 8, or -8
		/// for nStep -1. Otherwise StepValue multiplies nStep. When both are 0, nStep is returned
		/// unchanged.
		/// </summary>
		private int GetStep(int nStep)
		{
			int num = nStep;
			if (this.StepPer != 0)
			{
				num = (int)(nStep * Math.Ceiling((this.FirstNum * this.StepPer) / 10000.0));
			}
			else if (this.StepValue != 0)
			{
				num = nStep * this.StepValue;
			}
			return num;
		}
		public override void Start()
		{
			base.Start();
			this._inc.onClick.AddListener(delegate
			{
				this.OnAllocPoint(this.GetStep(1), false);
			});
			this._dec.onClick.AddListener(delegate
			{
				this.OnAllocPoint(this.GetStep(-1), false);
			});
			// The hold callbacks only set flags. Update turns those flags into repeated steps.
			this._inc.gameObject.AddComponent<OnPointHold>().Init(this._holdOnDelay, new Action(this.OnHoldOnInc), new Action(this.OnHoldUpInc));
			this._dec.gameObject.AddComponent<OnPointHold>().Init(this._holdOnDelay, new Action(this.OnHoldOnDec), new Action(this.OnHoldUpDec));
			this._txtNum.onValueChanged.AddListener(new UnityAction<string>(this.ChangeValue));
		}
		/// <summary>
		/// When _couldInput is false, _num keeps its value, but OnEndEdit, OnValueChanged and the
		/// redraw still run. Empty text or a lone "-" gives MinNum, or 0 with NoDef. Typed numbers
		/// are capped only at MaxNum, not MinNum. For example, MaxNum 99 and "150" store 99, and
		/// ShowNum then rewrites the field. OnEndEdit gets the raw text before OnValueChanged gets
		/// the number.
		/// </summary>
		private void ChangeValue(string value)
		{
			this.FirstInput = true;
			if (this._couldInput)
			{
				if (string.IsNullOrEmpty(value) || value == "-")
				{
					this._num = ((!this.NoDef) ? this.MinNum : 0);
				}
				else
				{
					int num = int.Parse(value);
					int num2 = (num < this.MaxNum) ? num : this.MaxNum;
					this._num = ((!this.NoDef) ? num2 : num);
				}
			}
			if (this.OnEndEdit != null)
			{
				this.OnEndEdit(value);
			}
			if (this.OnValueChanged != null)
			{
				this.OnValueChanged(this._num);
			}
			this.ShowNum();
			this.ReSetButton();
		}
		private void OnHoldOnInc()
		{
			// Holding one direction clears the other, so only one direction repeats.
			this._bHoldOnInc = true;
			this._bHoldOnDec = false;
		}
		private void OnHoldUpInc()
		{
			this._bHoldOnInc = false;
		}
		private void OnHoldOnDec()
		{
			this._bHoldOnDec = true;
			this._bHoldOnInc = false;
		}
		private void OnHoldUpDec()
		{
			this._bHoldOnDec = false;
		}
		/// <summary>
		/// Hook that runs after every change made by OnAllocPoint or ChangeValue. It does nothing
		/// here.
		/// </summary>
		protected virtual void ReSetButton()
		{
		}
		protected virtual void ShowNum()
		{
			this._txtNum.text = this._num.ToString();
		}
		protected override void OnRefresh()
		{
			this.ShowNum();
		}
		public override void Update()
		{
			if (this._bHoldOnInc || this._bHoldOnDec)
			{
				// The timer is not cleared on release, so a leftover fraction carries into the
				// next hold.
				this._timer += Time.deltaTime;
				if (this._timer >= this._frequency)
				{
					this.UpDown();
					this._timer = 0f;
				}
			}
		}
		private void UpDown()
		{
			if (this._bHoldOnInc)
			{
				this.OnAllocPoint(this.GetStep(1), false);
			}
			else if (this._bHoldOnDec)
			{
				this.OnAllocPoint(this.GetStep(-1), false);
			}
		}
		/// <summary>
		/// With bDirect, nDelta is the new absolute value; otherwise it is added to _num. Unless
		/// NoDef is set, the result is clamped and the matching error callback fires. For example,
		/// _num 8, MaxNum 10 and delta +5 give 13, which is clamped to 10 and raises
		/// OnMaxValueError.
		/// </summary>
		protected void OnAllocPoint(int nDelta, bool bDirect = false)
		{
			int num = 0;
			if (bDirect)
			{
				num = nDelta;
			}
			else
			{
				num = this._num + nDelta;
			}
			if (!this.NoDef)
			{
				if (num > this.MaxNum)
				{
					num = this.MaxNum;
					if (this.OnMaxValueError != null)
					{
						this.OnMaxValueError();
					}
				}
				else if (num < this.MinNum)
				{
					num = this.MinNum;
					if (this.OnMinValueError != null)
					{
						this.OnMinValueError();
					}
				}
			}
			// OnValueChanged fires only on a real change. The redraw and ReSetButton still run
			// when a clamp leaves the value unchanged.
			if (this._num != num)
			{
				this._num = num;
				if (this.OnValueChanged != null)
				{
					this.OnValueChanged(this._num);
				}
			}
			this.ShowNum();
			this.ReSetButton();
		}
	}
}
