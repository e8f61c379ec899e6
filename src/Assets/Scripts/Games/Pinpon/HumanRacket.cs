/*
 * Drives the player's racket and its scoring. MoveRacket follows the first touch, else device
 * tilt, else the mouse, and applies touch and mouse positions only between the Kenar children of
 * UST_DUVAR and ALT_DUVAR. ScoreYap adds the current per-hit value puan and recolours the
 * background at each multiple of 200. Bonus methods double the racket size or raise puan, and each
 * undoes itself through a delayed Invoke by method name, so renaming those methods breaks the
 * timeouts.
 */
using System.Collections.Generic;
using TMPro;
using UnityEngine;

namespace Assets.Scripts.Games.Pinpon
{
    public class HumanRacket : Raket
    {
        /// <summary>
        /// Points added per racket hit; IncPuan raises it and CancelPuan sets it back to 50.
        /// </summary>
        private int puan = 50;
        public string AxisName = "Vertical";

        public TextMeshProUGUI Info;

        private List<string> colorHexList = new List<string>
        {
            "#ffebee",
            "#f3e5f5",
            "#ede7f6",
            "#e8eaf6",
            "#e3f2fd",
            "#e1f5fe",
            "#e0f7fa",
            "#e0f2f1",
            "#e8f5e9",
            "#fffde7",
            "#fbe9e7",
            "#efebe9"
        };

        private List<Color> colorList = new List<Color>();

        private UnityEngine.Color newColor;
        public float MoveSpeed = 14f;

        private GameObject ArkaPlanResmi;
        public Vector3 baseAcceleration;

        private Transform UstKenar, AltKenar, RaketUst, RaketAlt;

        private Rigidbody2D rb;

        private Vector2 konum;

        private void Start()
        {
            UstKenar = GameObject.Find("UST_DUVAR").transform.Find("Kenar");
            AltKenar = GameObject.Find("ALT_DUVAR").transform.Find("Kenar");
            RaketUst = transform.Find("RaketUst");
            RaketAlt = transform.Find("RaketAlt");
            // Converts the hex palette once into colorList for setColor.
            for (int i = 0; i < colorHexList.Count; i++)
            {
                Color col;
                ColorUtility.TryParseHtmlString(colorHexList[i], out col);
                colorList.Add(col);
            }

            ArkaPlanResmi = GameObject.Find("ArkaPlanResmi");
            rb = GetComponent<Rigidbody2D>();
            setColor();
            Screen.sleepTimeout = SleepTimeout.NeverSleep;
        }

        public void setColor()
        {
            // The int overload of Random.Range excludes its upper bound, so the index comes out
            // between 0 and Count - 2.
            ArkaPlanResmi.GetComponent<SpriteRenderer>().color = colorList[Random.Range(0, colorList.Count - 1)];
        }

        public override void MoveRacket()
        {
            if (Input.touchCount > 0)
            {
                var touch = Input.GetTouch(0);

                Vector3 touchPos = Camera.main.ScreenToWorldPoint(touch.position);
                // The comparisons are strict: a touch level with or beyond either edge leaves the
                // racket where it is.
                if (touchPos.y > AltKenar.transform.position.y && touchPos.y < UstKenar.transform.position.y)
                {
                    transform.position = new Vector2(transform.position.x, touchPos.y);
                    Debug.Log("touchPos " + touchPos.y);
                }
            }
            else
            {
                var _acceleration = Input.acceleration;

                // When acceleration reads exactly zero, the mouse path below is used instead.
                if (_acceleration.magnitude > 0)
                {
                    // The paddle only moves vertically, so the x velocity stays zero.
                    rb.velocity = new Vector2(0f, Input.acceleration.x * MoveSpeed);
                }
                else
                {
                    Vector3 mousePos = Camera.main.ScreenToWorldPoint(Input.mousePosition);
                    if (mousePos.y > AltKenar.transform.position.y && mousePos.y < UstKenar.transform.position.y)
                    {
                        transform.position = new Vector2(transform.position.x, mousePos.y);
                        Debug.Log("mousePos " + mousePos.y);
                    }
                }
            }
        }

        public override void ScoreYap()
        {
            Score += puan;
            scoreText.text = Score.ToString();
            // With puan 50, totals of 50, 100 and 150 pass and 200 triggers a new colour. With
            // puan 100 starting from 50, the totals 150, 250 and 350 never reach a multiple of
            // 200.
            if (Score % 200 == 0)
            {
                setColor();
            }

            colliderScore.text = "+" + puan;
            colliderScore.gameObject.SetActive(true);
            Invoke("Cancel", 2f);
        }

        private void Cancel()
        {
            colliderScore.gameObject.SetActive(false);
        }

        public void scaleRacket()
        {
            transform.localScale *= 2;
            // Two calls within 15 seconds scale the racket by 4, and the two delayed halvings
            // restore its size.
            Invoke("CanceScaleRacket", 15f);
            Info.text = "RAKET BÜYÜDÜ";
            Info.gameObject.SetActive(true);
        }

        public void CanceScaleRacket()
        {
            transform.localScale /= 2;
            Info.gameObject.SetActive(false);
        }

        public void IncPuan(int value)
        {
            // Adds a fixed 50 per call. Two calls within 15 seconds make puan 150, and the first
            // CancelPuan resets it straight to 50.
            puan += 50;
            Info.text = "+50 PUAN DEVREDE";
            Info.gameObject.SetActive(true);
            Invoke("CancelPuan", 15f);
        }

        public void CancelPuan()
        {
            puan = 50;
            Info.gameObject.SetActive(false);
        }
    }
}
