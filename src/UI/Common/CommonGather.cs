/*
 * Shows gather progress by setting the fill amount of the CD image.
 */
using Lannono.Base;
using Lannono.UI.Base;
using UnityEngine;
using UnityEngine.UI;

namespace Lannono.UI.Common
{
    public class CommonGather : Widget<CommonGather>
    {
        Image cd;

        public override void Start()
        {
            base.Start();
            cd = Utils.FindComponent<Image>(this.transform, "CommonGather/CD");
        }

        public void UpdateFillPercent(float per)
        {
            // Calls made before Start are ignored, because the image is found there. Unity clamps
            // fillAmount to the range 0 to 1.
            if (cd == null)
                return;
            cd.fillAmount = per;
        }

    }
}
