/*
 * Controls the 2D platformer player. Update reads the keyboard axis on PC and the on-screen button
 * flags otherwise, and stops once the game is over. Jumps allow one extra mid-air jump, gated by
 * onGround, which TriggerControl sets when ground colliders enter or leave. Touching anything
 * tagged "enemy" plays the die sound and ends the game as a loss.
 */
namespace Assets.Scripts.Games.DenizMacerasi {
    using Assets.Scripts.Mdl.Media.Sound;
    using DG.Tweening;
    using global::App.Dm;
    using System.Collections.Generic;
    using UnityEngine;
    using UnityEngine.UI;
    using UnityEngine.Video;

    public class PlayerController : MonoBehaviour

    {
        public enum DenizMacerasiSFXTypes {
            Footsteps,
            Jump,
            Die,
            Coin,
            A
        }

        private Rigidbody2D rb;
        private float mySpeedX;
        public float speed;
        public float jump;
        public bool onGround;
        public bool canDoubleJump;
        private bool keyboardActive;

        private GmEffectPlayer footstepsSFX;
        private Dictionary<DenizMacerasiSFXTypes, AudioClip> audioMap;
        private GmEffectPlayer otherSFX;


        void Awake() {
            rb = GetComponent<Rigidbody2D>();
            audioMap = new Dictionary<DenizMacerasiSFXTypes, AudioClip>();
        }

        /// <summary>
        /// Must run before any sound plays. Until it does, audioMap is empty and PlaySFXSound does
        /// nothing. Members with no clip here, such as A, stay silent.
        /// </summary>
        public void InitSFXPlayers() {
            footstepsSFX = GmEffectPlayer.CreateInstance(transform);
            otherSFX = GmEffectPlayer.CreateInstance(transform);
            audioMap.Add(DenizMacerasiSFXTypes.Footsteps, otherSFX.GetClip("DenizMacerasi_FootSteps"));
            audioMap.Add(DenizMacerasiSFXTypes.Coin, otherSFX.GetClip("DenizMacerasi_Coin"));
            audioMap.Add(DenizMacerasiSFXTypes.Die, otherSFX.GetClip("DenizMacerasi_DieSounds"));
            audioMap.Add(DenizMacerasiSFXTypes.Jump, otherSFX.GetClip("DenizMacerasi_Jump"));
        }

        private bool isRightButton;
        private bool isLeftButton;

        void Update() {
            if (!DenizMacerasiGameManager.Instance || DenizMacerasiGameManager.Instance.gameOver) {
                return;
            }

            if (RallarexConfig.isPc) {
                playerMove();
            } else {
                PlayerButtonMove();
            }
        }

        private void KeyboardMove() {
            float horizontalInput = Input.GetAxis("Horizontal");

            if (horizontalInput != 0) {
                // Sağ ve sol yön tuşlarından biri basılıysa
                if (horizontalInput > 0) {
                    // Sağ yön tuşu basıldı
                    rightPointerDown();
                } else {
                    // Sol yön tuşu basıldı
                    leftPointerDown();
                }
            } else {
                // Hiçbir yön tuşu basılmadı
                leftPointerUp(); // Hareket etmiyorsa durdur
            }

            // Zıplama tuşu basıldığında
            if (Input.GetKeyDown(KeyCode.Space)) {
                jumpPointerDown();
            }
        }

        private void PlayFootstepSound() {
            if (!footstepsSFX.IsPlaying()) {
                footstepsSFX.Play(audioMap[DenizMacerasiSFXTypes.Footsteps], 0.5f, false);
            }
        }

        private void StopFootstepSound() {
            if (footstepsSFX.IsPlaying()) {
                footstepsSFX.Stop();
            }
        }

        public void PlaySFXSound(DenizMacerasiSFXTypes sfxType) {
            if (audioMap.ContainsKey(sfxType)) {
                otherSFX.Play(audioMap[sfxType], 1f, false);
            }
        }

        /// <summary>
        /// GetAxis gives a smoothed value from −1 to 1, so x velocity grows toward ±speed. Its sign
        /// flips the sprite through scale x. At 0 only the walk animation stops, and the velocity
        /// is left as it is.
        /// </summary>
        private void playerMove() {
            mySpeedX = Input.GetAxis("Horizontal");

            // Hareket edildiğinde/etmediğinde animasyonu etkinleştir/devre dışı bırak
            if (mySpeedX != 0) {
                if (mySpeedX > 0) {
                    transform.localScale = new Vector3(1f, 1f, 1f);
                } else {
                    transform.localScale = new Vector3(-1f, 1f, 1f);
                }
                rb.velocity = new Vector2(mySpeedX * speed, rb.velocity.y);
                GetComponent<Animator>().SetBool("walk", true);
            } else {
                GetComponent<Animator>().SetBool("walk", false);
            }

            // A ground jump arms canDoubleJump and a mid-air jump spends it. Example: ground jump,
            // air jump, then a third press in the air does nothing until onGround is set again.
            if (Input.GetKeyDown(KeyCode.Space)) {
                if (onGround) {
                    canDoubleJump = true;
                    Jump();
                } else if (canDoubleJump) {
                    Jump();
                    canDoubleJump = false;
                }
            }
        }

        /// <summary>
        /// When both buttons are held, or neither is, the velocity is kept as it is. Stopping comes
        /// from the pointer-up handlers, which zero x velocity.
        /// </summary>
        private void PlayerButtonMove() {
            if (isLeftButton && !isRightButton) {
                rb.velocity = new Vector2(-speed, rb.velocity.y);
                // isLeftButton'ın true olması ve isRightButton'ın false olması durumunda çalışır
            }
            if (isRightButton && !isLeftButton) {
                rb.velocity = new Vector2(speed, rb.velocity.y);
                // isRightButton'ın true olması ve isLeftButton'ın false olması durumunda çalışır
            }
            if (!isRightButton && !isLeftButton) {
                rb.velocity = new Vector2(rb.velocity.x, rb.velocity.y);
            }
        }


        /// <summary>
        /// Sets vertical velocity to jump and keeps horizontal velocity. The sound plays only when
        /// jump is positive.
        /// </summary>
        public void Jump() {
            rb.velocity = new Vector2(rb.velocity.x, jump);
            if (jump > 0)
                PlaySFXSound(DenizMacerasiSFXTypes.Jump);
        }

        public void leftPointerDown() {
            // Karakter sola doğru hareket etmeye başlarken çalışıyor
            isLeftButton = true;
            GetComponent<Animator>().SetBool("walk", true);
            transform.localScale = new Vector3(-1f, 1f, 1f);
        }

        /// <summary>
        /// Zeroes x velocity even while the right button is still held. The next PlayerButtonMove
        /// then moves right again.
        /// </summary>
        public void leftPointerUp() {
            // Karakter soldan hareketini bırakıyorken çalışıyor
            isLeftButton = false;
            GetComponent<Animator>().SetBool("walk", false);
            this.rb.velocity = new Vector2(0f, rb.velocity.y);
        }

        public void rightPointerDown() {
            isRightButton = true;
            GetComponent<Animator>().SetBool("walk", true);
            transform.localScale = new Vector3(1f, 1f, 1f);
        }

        public void rightPointerUp() {
            isRightButton = false;
            GetComponent<Animator>().SetBool("walk", false);
            this.rb.velocity = new Vector2(0f, rb.velocity.y);
        }

        public void jumpPointerDown() {
            if (onGround) {
                Jump();
                canDoubleJump = true;
            } else if (canDoubleJump) {
                Jump();
                canDoubleJump = false;
            }
        }

        public void jumpPointerUp() {
        }

        /// <summary>
        /// The sound plays before GameOver, whose handler may stop play.
        /// </summary>
        private void Die() {
            PlaySFXSound(DenizMacerasiSFXTypes.Die);
            DenizMacerasiGameManager.Instance.GameOver(false);
        }

        private void OnTriggerEnter2D(Collider2D collision) {
            if (collision.gameObject.CompareTag("enemy")) {
                Die();
            }
        }

        private void OnCollisionEnter2D(Collision2D collision) {
            if (collision.gameObject.CompareTag("enemy")) {
                Die();
            }
        }
    }
}
