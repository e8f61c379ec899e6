/*
 * Drives the physics car of the off-road race. The gas, brake and keyboard handlers only set
 * movement, rotation, rotationSpeed and the engine-sound flag. FixedUpdate turns these into a
 * motor on both wheel joints and a torque on the body, runs the tip-over countdown and switches
 * the engine loops. The body stays Static until gas or keyboard input makes it Dynamic, and it is
 * set Static again at the finish or when the countdown runs out. Everything is skipped while the
 * manager's gameOver is true.
 */
using Assets.Scripts.Mdl.Media.Sound;
using App.Dm;
using UnityEngine;
using UnityEngine.EventSystems;

namespace Assets.Scripts.Games.AraziYarisi
{
    public class CarController : MonoBehaviour
    {
        private float rotationSpeed;
        public float speed = 1500f;
        public WheelJoint2D backWheel;
        public WheelJoint2D frontWheel;
        public Rigidbody2D rb;
        private JointMotor2D motor;
        private float movement;
        private float rotation;
        private Vector3 carStartPosition;
        private Vector3 carStartRotation;
        public GameObject[] finish;
        /// <summary>
        /// TriggerController sets this while its trigger overlaps something; CarTurnDown counts
        /// down while it is true.
        /// </summary>
        public bool isTrigger;
        public float currentTriggeredTiming;
        /// <summary>
        /// Seconds of continuous overlap allowed before the run is lost.
        /// </summary>
        public float defaultTriggeredTiming;
        private bool keyboardActive;
        private ParticleSystem dirtySplash;

        /// <summary>
        /// Set by leftTireOnGroundController; it only decides whether dust particles play.
        /// </summary>
        public bool carOnGround;

        private bool isGasBreakEngSound;

        private void Awake()
        {
            // The car stays frozen until the first gas or keyboard input.
            rb.bodyType = RigidbodyType2D.Static;
            rb = GetComponent<Rigidbody2D>();
            // Record the placed start so a restart returns the car here.
            carStartPosition = transform.position;
            dirtySplash = GetComponent<ParticleSystem>();
        }

        private void Update()
        {
            if (AraziYarisiGameManager.Instance)
            {
                if (AraziYarisiGameManager.Instance.gameOver)
                {
                    return;
                }
            }
        }

        private void OnTriggerEnter2D(Collider2D collision)
        {
            // The finish only counts while the game is running, so touching it during the
            // countdown does nothing; fuel pickups below are handled in any state.
            if (!AraziYarisiGameManager.Instance.gameOver && collision.gameObject.CompareTag("araziYarisiFinish"))
            {
                Debug.Log("OnTriggerEnter2D => !AraziYarisiGameManager.Instance.gameOver && collision.gameObject.CompareTag(finish)");
                rb.bodyType = RigidbodyType2D.Static;
                AraziYarisiGameManager.Instance.GameOver(true);
            }
            if (collision.gameObject.CompareTag("gasoline"))
            {
                Destroy(collision.gameObject);
                // Each fuel can adds 20 seconds to the race timer and is destroyed so it counts
                // once.
                AraziYarisiGameManager.Instance.timer.AddSeconds(20);
            }
            if (collision.gameObject.CompareTag("AraziYarisiGameOverCollider"))
            {
                AraziYarisiGameManager.Instance.GameOver(true);
            }
        }

        public void RestartCar()
        {
            // Position, rotation and the countdown are reset; velocity and body type are left as
            // they are.
            transform.position = carStartPosition;
            transform.rotation = Quaternion.identity;
            isTrigger = false;
            currentTriggeredTiming = defaultTriggeredTiming;
        }

        private void FixedUpdate()
        {
            if (!AraziYarisiGameManager.Instance || AraziYarisiGameManager.Instance.gameOver)
            {
                return;
            }

            // On PC the keyboard is polled on each physics step, and it writes the same fields as
            // the on-screen button handlers.
            if (RallarexConfig.isPc)
            {
                OnKeyboardGasAndBrake();
            }
            CarUseMotor();
            CarTurnDown();

            SoundsEffectPlaying();
        }

        private void CarTurnDown()
        {           
            if (isTrigger)
            {
                // Inside FixedUpdate, Time.deltaTime is the fixed step. With
                // defaultTriggeredTiming 2 and a 0.02 s step, the run is lost after 100
                // overlapping steps; any step without overlap refills the countdown.
                currentTriggeredTiming -= Time.deltaTime;
            }
            else if (isTrigger == false)
            {
                currentTriggeredTiming = defaultTriggeredTiming;
            }

            // A defaultTriggeredTiming of zero or less ends the run on the first running step.
            if (currentTriggeredTiming <= 0)
            {
                rb.bodyType = RigidbodyType2D.Static;
                AraziYarisiGameManager.Instance.GameOver(false);
            }

          
        }

        private void CarUseMotor()
        {
            // With no input, both motors are switched off so the wheels roll freely.
            if (movement == 0)
            {
                backWheel.useMotor = false;
                frontWheel.useMotor = false;
            }
            else
            {
                backWheel.useMotor = true;
                frontWheel.useMotor = true;

                // Both wheels get the same motor. motorSpeed is the signed movement, which is
                // -1500 for gas at the default speed and +1500 for brake, and torque is capped at
                // 15000.
                motor = new JointMotor2D { motorSpeed = movement, maxMotorTorque = 15000 };
                backWheel.motor = motor;
                frontWheel.motor = motor;
            }
            // Example: gas sets rotation to -15 and, when the car is upright, rotationSpeed to 15,
            // so with a 0.02 s step the body gets +4.5 torque per step; with no input, rotation is
            // 0 and no torque is added.
            rb.AddTorque(-rotation * rotationSpeed * Time.fixedDeltaTime);
        }
   
        private void OnKeyboardGasAndBrake()
        {
            if (AraziYarisiGameManager.Instance.gameOver)
            {
                return;
            }
            if (Input.GetAxisRaw("Horizontal") != 0)
            {
                carOnGroundMethod();

                rb.bodyType = RigidbodyType2D.Dynamic;
                // Right (+1) gives movement -speed like the gas button, but rotation -10 instead
                // of -15. Left (-1) gives +speed and +10 like brake. Both directions make the body
                // Dynamic.
                movement = -Input.GetAxisRaw("Horizontal") * speed;
                rotation = -10f * Input.GetAxisRaw("Horizontal");
                isGasBreakEngSound = true;

                // rotation.z is the quaternion's z, which is sin(angle/2), so a magnitude from 0.7
                // to 1 means a tilt of roughly 89 degrees or more. For example, 120 degrees gives
                // z of about 0.87 and the 20 times larger factor of 300 to help right the car.
                if ((transform.rotation.z <= -0.7 && transform.rotation.z >= -1f) || (transform.rotation.z >= 0.7 && transform.rotation.z <= 1f))
                {
                    rotationSpeed = 300;
                }
                else rotationSpeed = 15;
            }
            else
            {
                movement = 0;
                rotation = 0;
                isGasBreakEngSound = false;
            }
        }

        private void SoundsEffectPlaying()
        {
            // Each step stops the other loop and starts this one; the IsPlaying checks keep a
            // running clip from restarting on every step.
            if (isGasBreakEngSound)
            {
                StopDefaultEngineSound();
                PlayGasBreakEngineSound();
            }
            else if (!isGasBreakEngSound)
            {
                StopGasBreakEngineSound();
                PlayDefaultEngineSound();
            }
        }

        public void OnGasPointerDown()
        {
            if (AraziYarisiGameManager.Instance.gameOver)
            {
                return;
            }
            carOnGroundMethod();

            rb.bodyType = RigidbodyType2D.Dynamic;
            movement = -speed;  //hız seviyesi 
            rotation = -15; //pikinde yükselme hızı
            isGasBreakEngSound = true;

            if ((transform.rotation.z <= -0.7 && transform.rotation.z >= -1f) || (transform.rotation.z >= 0.7 && transform.rotation.z <= 1f))
            {
                rotationSpeed = 300;
            }
            else rotationSpeed = 15;
			
            Debug.Log("OnGasPointerDown movement " + movement + " rotation " + rotation + " bodyTpe: " + rb.bodyType);
        }

        public void OnGasPointerUp()
        {
            if (AraziYarisiGameManager.Instance.gameOver)
            {
                return;
            }
            movement = 0;
            rotation = 0;
            isGasBreakEngSound = false;
        }

        public void OnBreakPointerDown()
        {
            if (AraziYarisiGameManager.Instance.gameOver)
            {
                return;
            }
            carOnGroundMethod();
    
            // Unlike the gas handler, this leaves the body type unchanged, so brake alone does not
            // make a Static car Dynamic.
            movement = speed;
            rotation = 10;
            isGasBreakEngSound = true;

            if ((transform.rotation.z <= -0.7 && transform.rotation.z >= -1f) || (transform.rotation.z >= 0.7 && transform.rotation.z <= 1f))
            {
                rotationSpeed = 300;
            }
            else rotationSpeed = 15;

            Debug.Log("OnBreakPointerDown movement " + movement + " rotation " + rotation);
        }

        public void OnBreakPointerUp()
        {
            if (AraziYarisiGameManager.Instance.gameOver)
            {
                return;
            }
            movement = 0;
            rotation = 0;
            isGasBreakEngSound = false;
        }

        private void PlayDefaultEngineSound()
        {
         
            if (!AraziYarisiGameManager.Instance.defaultEngineSFX.IsPlaying())
            {
                AraziYarisiGameManager.Instance.defaultEngineSFX.Play("AraziYarisi_Default2", 0.2f);
            }
        }

        private void StopDefaultEngineSound()
        {

            if (AraziYarisiGameManager.Instance.defaultEngineSFX.IsPlaying())
            {
                AraziYarisiGameManager.Instance.defaultEngineSFX.Stop();
            }
        }

        private void PlayGasBreakEngineSound()
        {

            if (!AraziYarisiGameManager.Instance.gasBreakEngineSFX.IsPlaying())
            {
                AraziYarisiGameManager.Instance.gasBreakEngineSFX.Play("AraziYarisi_GasBreak2", 0.5f);
            }
        }

        private void StopGasBreakEngineSound()
        {

            if (AraziYarisiGameManager.Instance.gasBreakEngineSFX.IsPlaying())
            {
                AraziYarisiGameManager.Instance.gasBreakEngineSFX.Stop();
            }
        }

        private void carOnGroundMethod()
        {
            // Dust plays only while a tire is in contact with a ground-tagged collider.
            if (carOnGround)
            {
                dirtySplash.Play();
            }
        }

    }

}
