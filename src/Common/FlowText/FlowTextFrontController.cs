/*
 * Works like FlowTextController but uses the "FlowText002" effect, whose label is the first child
 * of its first child. It places the label over the target, plays "Play", waits for the clip length
 * through MainController when one exists or through scaled WaitForSeconds otherwise, and then
 * destroys the effect.
 */
namespace Common.FlowText {

	using Common.Effect;
	using Common.Tool;
	using ChessBattleScene;
	using System.Collections;
	using UnityEngine;
	using UnityEngine.UI;

	public class FlowTextFrontController : MonoBehaviour {
		public GameObject defaultParent;

		public static FlowTextFrontController GetInstance() {
			return FindObjectOfType<FlowTextFrontController>();
		}

		public IEnumerator ShowFlowText(string text, Color color, GameObject target) {
			Debug.Log("show FlowText002");
			GameObject flowText = EffectController.GetInstance().GetEffect("FlowText002");
			flowText.transform.SetParent(defaultParent.transform, false);
			// This label path differs from FlowText001, so the two prefabs cannot be swapped
			// without changing this line.
			GameObject textObj = flowText.transform.GetChild(0).gameObject.transform.GetChild(0).gameObject;

			textObj.GetComponent<Text>().color = color;
			textObj.GetComponent<Text>().text = text;
			Vector3 newLocal = flowText.transform.InverseTransformVector(target.transform.position);

			flowText.transform.localPosition = new Vector3(newLocal.x, newLocal.y, 0);
			flowText.GetComponent<Animator>().Play("Play");

			float playTime = AnimationTool.GetInstance().GetAnimationTime(flowText.GetComponent<Animator>(), "Play");

			if (MainController.GetInstance() != null) {
				yield return MainController.GetInstance().Wait(playTime);
			}
			else {
				yield return new WaitForSeconds(playTime);
			}

			Destroy(flowText);

			yield break;
		}
	}

}
