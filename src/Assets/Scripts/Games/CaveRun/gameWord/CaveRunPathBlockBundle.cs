/*
 * Builds one platform segment from a sprite list: a left-end tile, random middle tiles and a
 * right-end tile laid edge to edge, with one box collider over them, then obstacles and coins on
 * the tiles. Tick slides the whole segment along x. Its collision callbacks switch the character
 * between falling and running. The characterOnTop flag, read through nextBundle, stops the
 * character from falling as it crosses the seam into the following segment.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Assets.Scripts.Common.CommonComps.PrefabProvider;
using Assets.Scripts.Games.CaveRun.character;
using Assets.Scripts.Games.CaveRun.gameModel;
using Assets.Scripts.Games.CaveRun.gameWord.collectable;
using Assets.Scripts.Games.CaveRun.gameWord.obstacles;
using Common.Extensions;
using UnityEngine;
namespace Assets.Scripts.Games.CaveRun.gameWord
{
    public class CaveRunPathBlockBundle : MonoBehaviour
    {
        public CaveRunPathBlock blockPrefab;
        int blockCount;
        public List<CaveRunPathBlock> blocks;
        public float blockWidth;
        public float blockHeight;
        public BoxCollider2D boxCollider;
        public float bundleWidth;
        public bool characterOnTop;
        bool characterEnterOnce;
        float characterFootPosY;
        public CaveRunPathBlockBundle nextBundle;
        CaveRunObstacleHelper obstacles;
        public int orderIndex;
        public void BuildBundle(Sprite[] sourceList, int _blockCount, Camera cam,int bundleIndex)
        {
            this.orderIndex = bundleIndex;
            // Random.Range excludes its upper bound, so a request of 6 yields 4 to 9; when this is
            // at least 2 it is also the number of tiles created.
            this.blockCount = Random.Range(_blockCount - 2, _blockCount + 4);
            this.blocks = new List<CaveRunPathBlock>();
            int pathCount = this.blockCount - 2;
            var block = CreateBlock(sourceList[0]);
            // Tile size trims 34 px of width and 14 px of height from the first sprite's texture
            // before converting to units, so neighbouring tiles overlap; a 256 px wide texture at
            // 100 pixels per unit gives 2.22 units.
            this.blockWidth = ((block.spriteRenderer.sprite.texture.width - 34) / (float) block.spriteRenderer.sprite.pixelsPerUnit);
            this.blockHeight =
                ((block.spriteRenderer.sprite.texture.height-14) / (float) block.spriteRenderer.sprite.pixelsPerUnit);
            for (int i = 0; i < pathCount; i++)
            {

                // Middle tiles draw from indices 1 up to Count-3, leaving index 0 and the last
                // sprite for the two ends.
                int spriteIndex = Random.Range(1, sourceList.Count() - 2);
                CreateBlock(sourceList[spriteIndex]);
            }
            CreateBlock(sourceList[sourceList.Count() - 1]);
            LayoutBlocks();
            // Obstacles are placed before coins because CreateCoins reads the helper's allocation
            // array.
            this.obstacles = new CaveRunObstacleHelper(this, bundleIndex);
            this.CreateCoins();
        }

        /// <summary>
        /// Shuffles all tile indices and takes the first 2 to blockCount-1 of them. Tiles whose
        /// allocation entry is non-zero are skipped, not replaced, so fewer coins can appear. Each
        /// coin sits half a tile height plus 0.5 above its tile's centre.
        /// </summary>
        void CreateCoins(){
            int count = Random.Range(2, blockCount);
            int[] indeXes = new int[blockCount];
            for (int i = 0; i < blockCount; i++)
            {
                indeXes[i] = i;
            }
            indeXes =  indeXes.Shuffle().ToArray();
			
            if (CaveRunPlayScene.ins == null)
            {
                Debug.LogError("hata  sss");
            }
            var pv = CaveRunPlayScene.ins.prefabProvider;
            for (int i = 0; i < count; i++)
            {
                int index = indeXes[i];
                if (this.obstacles.allocationArr[index] != 0)
                {
                    continue;
                }
                var block = blocks[index];
                var coin =  pv.Create<CaveRunCollactableBase>("gold_coin", this.transform);
                coin.gameObject.SetActive(true);
                coin.transform.position = block.transform.position + new Vector3(0 , this.blockHeight/2 + 0.5f , 0); 
            }



        }

        /// <summary>
        /// Places tiles rightward from the bundle's origin, each centre at halfBlockWidth plus i
        /// tile widths, so the origin is the left edge; 5 tiles of 2.22 units give centres 1.11,
        /// 3.33 … 9.99 and a bundleWidth of 11.1.
        /// </summary>
        void LayoutBlocks()
        {
            float totalWidth = this.blocks.Count * this.blockWidth;
            this.bundleWidth = totalWidth;
            float halfWidth = totalWidth / 2;
            float halfBlockWidth = this.blockWidth / 2;
            float halfBlockHeight = this.blockHeight / 2;
            float offsetX = -halfWidth + halfBlockWidth;
            offsetX = halfBlockWidth;
            for (int i = 0; i < this.blocks.Count; i++)
            {
                this.blocks[i].transform.localPosition = new Vector3(offsetX, 0, 0);
                offsetX += this.blockWidth;
            }

            // The collider spans the full width plus 0.31 and is 0.4 high. It is centred at half
            // the width, with its centre 0.44 below the tile's top edge.
            this.boxCollider.size = new Vector2(totalWidth + 0.31f, 0.4f);
            this.boxCollider.offset = new Vector2(totalWidth / 2 - 0, halfBlockHeight - 0.44f);
        }



        /// <summary>
        /// Moves by delta world units on x; the caller supplies the direction and the frame
        /// scaling.
        /// </summary>
        public void Tick(float delta)
        {
            this.transform.position = this.transform.position + new Vector3(delta, 0, 0);
        }

        /// <summary>
        /// Instantiates under this bundle without keeping world position and appends to blocks,
        /// which must already exist.
        /// </summary>
        CaveRunPathBlock CreateBlock(Sprite sprite)
        {
            CaveRunPathBlock block = Instantiate(this.blockPrefab, this.transform, false);
            block.InitBlock(sprite);
            blocks.Add(block);
            return block;
        }


        /// <summary>
        /// Any collider leaving clears characterOnTop. If the next bundle already holds the
        /// character, it has stepped across the seam and no fall starts; otherwise the character is
        /// set to Fall unless it is jumping.
        /// </summary>
        void OnCollisionExit2D(Collision2D collision)
        {
            if (!CaveRunPlayScene.ins)
            {
                return;
            }
            this.characterOnTop = false;
            if (this.nextBundle && this.nextBundle.characterOnTop )
            {
                return;
            }
            var ch = CaveRunPlayScene.ins.character;
            if (collision.gameObject.name == ch.name)
            {
                if (ch.state != CaveRunCharState.Jump)
                {
                    ch.SetState(CaveRunCharState.Fall);
                }
            }
        }


        /// <summary>
        /// Any contact sets characterOnTop, which the previous bundle reads on exit. For the
        /// character, its foot height is recorded on the first contact only, and a falling
        /// character lands into RunFast or Run depending on AllowFastRun.
        /// </summary>
        void OnCollisionEnter2D(Collision2D collision)
        {
            if (!CaveRunPlayScene.ins)
            {
                return;
            }
            this.characterOnTop = true;
            var ch = CaveRunPlayScene.ins.character;
            if (collision.gameObject.name == ch.name)
            {
                if (!this.characterEnterOnce)
                {
                    this.characterEnterOnce = true;
                    this.characterFootPosY = ch.transform.position.y;
                }

                if (ch.state == CaveRunCharState.Fall)
                {
                    if (Assets.Scripts.Games.CaveRun.stateMachine.CaveStateMachine.AllowFastRun())
                    {
                        ch.SetState(CaveRunCharState.RunFast);
                    }
                    else
                    {
                        ch.SetState(CaveRunCharState.Run);
                    }
                }
            }
        }


        /// <summary>
        /// Waits for the end of the frame and a further 0.15 s, then sets Fall only if the
        /// character is still moving downward.
        /// </summary>
        IEnumerator ConfirmFalling(CaveRunCharacterView character)
        {
            yield return new WaitForEndOfFrame();
            yield return new WaitForSeconds(0.15f);
            if (character.rigidBody.velocity.y < 0)
            {
                character.SetState(CaveRunCharState.Fall);
            }
        }

        /// <summary>
        /// Releases the obstacle helper once; the null check covers bundles destroyed before
        /// BuildBundle ran.
        /// </summary>
        void OnDestroy()
        {
            if (this.obstacles != null)
            {
                this.obstacles.Destroy();
                this.obstacles = null;
            }
        }
    }
}
