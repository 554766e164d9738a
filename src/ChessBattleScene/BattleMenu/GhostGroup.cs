/*
 * Spawns a ghost from the prefab under this group, moves it onto the world position of the board
 * cell (x, y), plays its "Play" clip and destroys it once that clip's length has passed, with
 * MainController running the wait.
 */
using Common.Tool;
using UnityEngine;

namespace ChessBattleScene.BattleMenu
{
    /// <summary>
    /// The ghost shown on the cell where a piece died.
    /// </summary>
    public class GhostGroup : MonoBehaviour
    {
        public GameObject ghostPrefab;

        public void ShowGhostOnGrid(int x, int y)
        {
            GameObject ghost = Instantiate(ghostPrefab);
            ghost.transform.SetParent(transform, false);
            GameObject grid = MainController.GetInstance().battleMenu.GetCheckerboard().GetGridObject(x, y);
            PositionTool.GetInstance().SetPositionA2B(ghost, grid);

            Animator animator = ghost.GetComponent<Animator>();
            animator.Play("Play");
            // A prefab without a "Play" clip gives 0 seconds here, so the ghost is removed almost
            // at once.
            float playTime = AnimationTool.GetInstance().GetAnimationTime(animator, "Play");
            ObjectTool.GetInstance().DestroyAfterTime(MainController.GetInstance(), ghost, playTime);
        }
    }
}
