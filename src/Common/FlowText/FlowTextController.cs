/*
 * Shows floating text over a target. It takes a "FlowText001" effect, parents it under
 * defaultParent, sets the label's color and text, and moves it over the target. It then plays
 * "Play", waits for the length of that clip and destroys the effect. Callers must run it as a
 * coroutine. The wait goes through the battle MainController's Wait when one exists, and otherwise
 * through scaled WaitForSeconds.
 */
namespace Common.FlowText {
	using Common.Effect;
	using Common.Tool;
	using System.Collections;
	using UnityEngine;
	using UnityEngine.UI;

	//顯示單元
	public class FlowTextController : MonoBehaviour {
		public GameObject defaultParent;

		public static FlowTextController GetInstance() {
			return FindObjectOfType<FlowTextController>();
		}

		public IEnumerator ShowFlowText(string text, Color color, GameObject target) {
			GameObject flowText = EffectController.GetInstance().GetEffect("FlowText001");
			flowText.transform.SetParent(defaultParent.transform, false);
			// Depends on the prefab layout: the label is the second child of the first child.
			GameObject textObj = flowText.transform.GetChild(0).gameObject.transform.GetChild(1).gameObject;

			textObj.GetComponent<Text>().color = color;
			textObj.GetComponent<Text>().text = text;
			// InverseTransformVector treats the world position as a direction, applying only
			// rotation and scale. Z is then set to 0 so the text stays on the canvas plane.
			Vector3 newLocal = flowText.transform.InverseTransformVector(target.transform.position);

			flowText.transform.localPosition = new Vector3(newLocal.x, newLocal.y, 0);
			flowText.GetComponent<Animator>().Play("Play");

			float playTime = AnimationTool.GetInstance().GetAnimationTime(flowText.GetComponent<Animator>(), "Play");

			if (ChessBattleScene.MainController.GetInstance() != null) {
				yield return ChessBattleScene.MainController.GetInstance().Wait(playTime);
			}
			else {
				yield return new WaitForSeconds(playTime);
			}


			// The effect is destroyed only after the full clip has played.
			Destroy(flowText);

			yield break;
		}
	}

}
