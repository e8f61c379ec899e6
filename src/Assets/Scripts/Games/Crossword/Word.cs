/*
 * Models a crossword answer as a row of Tile objects laid out from a start cell, plus helpers that
 * find letters shared with another word for placing crossings.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Assets.Scripts.Games.Crossword
{
    public class Word
    {
        public WordView view;
        public string word;
        public List<Tile> tiles;
        public bool isHorizontal;
        public string info;
        public WordDifficulty diff;

        public System.Tuple<int, int> startingPos
        {
            get
            {
                // Gives null rather than a default when the word has no tiles, for example for an
                // empty string.
                if (tiles != null && tiles.Count > 0)
                    return new System.Tuple<int, int>(tiles[0].x, tiles[0].y);
                return null;
            }
        }

        public Word(string word, int posX, int posY, bool isHorizontal)
        {
            this.word = word;
            this.tiles = new List<Tile>();
            this.isHorizontal = isHorizontal;

            for (int t = 0; t < word.Length; t++)
            {
                Tile tile = new Tile(word[t]);
                tile.x = posX;
                tile.y = posY;
                tile.parent = this;
                tile.index = t;
                this.tiles.Add(tile);

                // Horizontal words advance x to the right, and vertical ones decrease y, so they
                // run downward on the board. Example: "CAT" placed vertically from (2, 5) fills
                // (2, 5), (2, 4) and (2, 3).
                if (isHorizontal)
                    posX++;
                else
                    posY--;

            }
        }

        public override string ToString()
        {
            return word;
        }

        public List<Tile> FindIntersectionTilesWith(Word word)
        {
            List<Tile> intersectedTiles = new List<Tile>();

            foreach (Tile wtile in word.tiles)
            {
                foreach (Tile mtile in tiles)
                {
                    if (wtile.letter == mtile.letter)
                    {
                        // Collects the other word's tiles once per matching letter pair: this word
                        // "BOB" against "OB" yields O once and B twice.
                        intersectedTiles.Add(wtile);
                    }
                }

            }

            return intersectedTiles;
        }

        public List<System.Tuple<int, int>> FindIntersectionPairsWith(string word)
        {
            List<System.Tuple<int, int>> pairs = new List<System.Tuple<int, int>>();

            for (int i = 0; i < word.Length; i++)
            {
                for (int j = 0; j < this.word.Length; j++)
                {
                    if (word[i] == this.word[j])
                    {
                        // Each pair is (index in this word, index in the argument). "CAT" against
                        // "TAX" gives (2, 0) and then (1, 1).
                        pairs.Add(System.Tuple.Create(j, i));
                    }
                }
            }

            return pairs;
        }
    }

}
