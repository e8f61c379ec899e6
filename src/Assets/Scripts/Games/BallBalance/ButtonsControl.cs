/*
 * Pushes the ball from one on-screen direction button or, when none of this instance's flags is
 * set, from the joystick. Pointer down sets the flag named by buttonName, and pointer up or
 * leaving the button clears every flag. Update applies the force while the game runs.
 */
using UnityEngine.EventSystems;
using UnityEngine;

namespace Assets.Scripts.Games.BallBalance
{
    public class ButtonsControl : MonoBehaviour, IPointerDownHandler, IPointerExitHandler, IPointerUpHandler
    {
        public FixedJoystick joystick;
        public string buttonName;
        public float speed;
        private bool isLeft;
        private bool isRight;
        private bool isUp;
        private bool isDown;
        public GameObject ball;

        private void Awake()
        {
            // Replaces any joystick set in the inspector with the first one found in the scene.
            joystick = FindObjectOfType<FixedJoystick>();
        }

        public void Update()
        {
            if (BallBalanceGameManager.Instance.gameOver)
            {
                return;
            }

            // Only one direction is applied per frame, checked in the order left, right, up, down;
            // an instance only ever sets the flag that matches its own buttonName.
            if (isLeft)
            {
                Vector3 target = new Vector3(-1, 0, 0);
                ball.GetComponent<Rigidbody>().AddForce(target * speed);
            }

            else if (isRight)
            {
                Vector3 target = new Vector3(1, 0, 0);
                ball.GetComponent<Rigidbody>().AddForce(target * speed);
            }

            else if (isUp)
            {
                Vector3 target = new Vector3(0, 0, 1);
                ball.GetComponent<Rigidbody>().AddForce(target * speed);
            }

            else if (isDown)
            {
                Vector3 target = new Vector3(0, 0, -1);
                ball.GetComponent<Rigidbody>().AddForce(target * speed);
            }
            else
            {
                // Example: joystick (0.5, 1), speed 10 and a 0.02 s fixed step give a velocity
                // change of (0.1, 0, 0.2). Every instance with no flag set adds this, so each
                // button object adds it once per frame.
                Vector3 target = Vector3.forward * joystick.Vertical + Vector3.right * joystick.Horizontal;
                ball.GetComponent<Rigidbody>().AddForce(target * speed * Time.fixedDeltaTime, ForceMode.VelocityChange);
            }
        }

        public void OnPointerDown(PointerEventData eventData)
        {
            if (buttonName == "left")
            {
                isLeft = true;
            }
            if (buttonName == "right")
            {
                isRight = true;
            }
            if (buttonName == "up")
            {
                isUp = true;
            }
            if (buttonName == "down")
            {
                isDown = true;
            }
        }

        public void OnPointerExit(PointerEventData eventData)
        {
            isLeft = false;
            isRight = false;
            isUp = false;
            isDown = false;
        }

        public void OnPointerUp(PointerEventData eventData)
        {
            isLeft = false;
            isRight = false;
            isUp = false;
            isDown = false;
        }
    }
}
