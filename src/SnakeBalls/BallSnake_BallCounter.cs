/*
 * Shows the snake's ball count minus one in a UI text and, while place is set, moves the text to
 * the main ball each LateUpdate. Example: 5 balls shows 4. With no balls the text is hidden, yet
 * its value is still written.
 */
#region Namespaces
using UnityEngine;
using UnityEngine.UI;
#endregion
namespace SnakeBalls {
    #region Classes
    [AddComponentMenu ("SnakeBalls/BallSnake_BallCounter")]
    public class BallSnake_BallCounter : MonoBehaviour {
        #region Fields
        public BallSnake ballSnake;
        public Text valueTextComponent;
        public bool place = true;
        #endregion
        #region Properties

        public int Value {
            get {
                return ballSnake.BallCount;
            }
        }
        #endregion
        #region Methods private
        void LateUpdate () {
            UpdateText ();	
        }

        void UpdateText () {
            if (Value <= 0) {
                valueTextComponent.enabled = false;
            } else {
                valueTextComponent.enabled = true;
            }
            valueTextComponent.text = (Value - 1).ToString ();
            Ball mainBall = ballSnake.MainBall;
            if(mainBall == null || !place)
            {
                return;
            }
            transform.position = mainBall.transform.position;
        }
        #endregion
    }
    #endregion
}
