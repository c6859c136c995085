/*
 * Head bar for a mode's boss. Init loads the playing data by id, and Start binds the bar to the
 * first scene unit whose data id equals the mode's target id, names it, and hides the military
 * rank row's parent.
 */
using UnityEngine;
using Lannono.Base;
using Lannono.DataMgr.Wrapper;
using Lannono.Logic;
using Lannono.Logic.Fight;
using Lannono.Proto;
using Lannono.Proto.FM;
using Lannono.UI.Common;
using Lannono.UI.Scene;
using TimerHeap = Lannono.Base.TimerHeap;

namespace Lannono.UI.Playing
{
    public class PlayingBossHead : UIHead<PlayingBossHead>
    {
        private PlayingData _playing;
        /// <summary>
        /// Fixed local offset applied to the head object in Start.
        /// </summary>
        Vector3 position = new Vector3(815, 0, 0);

        public void Init(int playingID)
        {
            _playing = PlayingHash.GetUnit(playingID);
        }

        /// <summary>
        /// Overridden with an empty body, so the base Awake does not run.
        /// </summary>
        public override void Awake()
        {
        }

        public override void Start()
        {
            // Init must have run before Start, since _playing is read below; the head type is set
            // before base.Start runs.
            _type = HeadType.Boss;
            base.Start();

            transform.Find("head").localPosition = position;
            // Stops at the first matching unit; with no match TargetActor and the name stay unset.
            foreach (Lannono.Logic.Fight.Unit unit in Lannono.Logic.Fight.Scene.Instance.Units())
            {
                if (unit.CltUnit.DataId == _playing.target_id)
                {
                    TargetActor = unit;
                    _name.text = unit.Name();
                    break;
                }
            }
            ((_military.transform.parent).gameObject).SetActive(false);
        }
    }//class PlayingBossHead

}
