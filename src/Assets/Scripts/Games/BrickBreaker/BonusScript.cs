/*
 * A falling bonus pickup. It moves straight down at speed units per second and is removed below y
 * = -5.5. On touching an EdgeCollider2D it destroys itself and hands its type to the paddle's
 * ApplyBonus.
 */
using UnityEngine;

namespace Assets.Scripts.Games.BrickBreaker
{
    public class BonusScript : MonoBehaviour
    {
        public float speed;
        public BonusScript.BonusType type;
        public enum BonusType
        {
            SpeedDownBall,
            SpeedUpBall,
            PowerUp,
            PowerDown,
            FirePower

        }


    

        // Start is called before the first frame update
        void Start()
        {

        }

        private void OnTriggerEnter2D(Collider2D other)
        {
            
            // Matches the exact collider type, so only an EdgeCollider2D counts as a catch.
            if(other.GetType() == typeof(EdgeCollider2D))
            {
                Destroy(gameObject);
                BrickBreakerGameManager.Instance.paddle.GetComponent<PaddleScript>().ApplyBonus(type);
            }
        }


        // Update is called once per frame
        void Update()
        {
            transform.Translate(new Vector2(0f, -1f) * Time.deltaTime * speed);
            if(transform.position.y < -5.5f)
            {
                Destroy(gameObject);
            }
        }
    }
}
