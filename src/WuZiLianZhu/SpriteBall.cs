/*
 * Displays a ball tile either as a rainbow sprite or as a colour-specific DragonBones armature,
 * with an optional bomb icon. SetBall clears the armatures and calls createDefaultDisplay. The
 * rainbow/armature choice is made there, and the armature name comes from the ball colour.
 * _currentTile is cast to BallTile by nearly every method, so SetBall or SetBallData must run
 * before them. Selection, drag and destination states either tween the rainbow sprite or switch
 * armature clips through PlayAnim. PlayAnim adds the "_electri" suffix for special balls.
 */
using UnityEngine;
using WuZiLianZhu;
using DragonBones;

namespace WuZiLianZhu
{
    public class SpriteBall : SpriteMovableTile
    {
        /// <summary>
        /// Icon overlay that shows the bomb type on bomb balls.
        /// </summary>
        public GameObject goIconBomb;
        /// <summary>
        /// Parent for the armature; if unset it is filled on first build with anim's GameObject, or
        /// this one.
        /// </summary>
        public GameObject goDBObject;
        /// <summary>
        /// Second armature cleared and re-sorted here; nothing shown here ever assigns it.
        /// </summary>
        DragonBones.UnityArmatureComponent _armatureSpecial;

        /// <summary>
        /// Uniform x/y scale given to each ball armature.
        /// </summary>
        float _size = 100f;

        public SpriteBall()
            : base()
        {

        }

        public void SetBall(BallTile ball)
        {
            clearDragonObject();
            _currentTile = ball;
            
            createDefaultDisplay(ball);
        }
        /// <summary>
        /// Rebinds the model only. The current armature and sprite stay as they are.
        /// </summary>
        public void SetBallData(BallTile ball)
        {
            _currentTile = ball;
        }

        protected void createDefaultDisplay(BallTile ball)
        {
            destoryBoneObject();

            // Rainbow balls use the static sprite and get no armature.
            if(ball.IsRainbow())
            {
                setRainbowView();
                return;
            }
            else
            {
                createDefaultBallView(ball);
            }
        }

        void setRainbowView()
        {
            if(goSprite == null)
            {
                return;
            }
            goSprite.SetActive(true);
            UISprite sprite = goSprite.GetComponent<UISprite>();
            if(sprite != null)
            {
                sprite.color = Color.white;
                sprite.spriteName = "rainbow";
                sprite.MakePixelPerfect();
            }
            
            goIconBomb.SetActive(false);
        }

        void createDefaultBallView(BallTile ball)
        {
            BallColor bc = ball.GetColor();
            
            createBoneObject(bc);
            
            // The armature replaces the static sprite for coloured balls.
            goSprite.SetActive(false);
            
            // Special balls never show the bomb icon, even if they are bomb balls; only ordinary
            // bomb balls get it.
            if(ball.GetIsSpecial())
            {
                goIconBomb.SetActive(false);
            }
            else if(ball.IsBombBall())
            {
                setBombBall();
            }
            else
            {
                goIconBomb.SetActive(false);
            }
        }

        void createBoneObject(BallColor color)
        {
            // Each colour maps to one armature name. A colour outside this list builds no new
            // armature, and "standby" then goes to whatever _armature already holds.
            switch(color)
            {
                case BallColor.Blue:
                    doCreateBoneObject("Sad");
                    break;
                case BallColor.CadetBlue:
                    doCreateBoneObject("Determined");
                    break;
                case BallColor.Green:
                    doCreateBoneObject("Hate");
                    break;
                case BallColor.Red:
                    doCreateBoneObject("Angry");
                    break;
                case BallColor.RosyBrown:
                    doCreateBoneObject("Love");
                    break;
                case BallColor.Salmon:
                    doCreateBoneObject("Coward");
                    break;
                case BallColor.Yellow:
                    doCreateBoneObject("Smile");
                    break;
                default:
                    break;
            }

            PlayAnim("standby", -1);
        }

        void doCreateBoneObject(string name)
        {
            if(goDBObject == null)
            {
                if(anim != null)
                {
                    goDBObject = anim.gameObject;
                }
                else
                {
                    goDBObject = this.gameObject;
                }
            }

            // The previous armature is disposed before the next is built, so re-colouring does not
            // leave two armatures behind.
            if(_armature != null)
            {
                _armature.Dispose();
            }

            _armature = UnityFactory.factory.BuildArmatureComponent(name);
            GameObject goBoneObject = _armature.gameObject;
            _armature.sortingLayerName = WZLZDefine.SpriteBallLayer;
            _armature.sortingOrder = 0;
            // Centred under goDBObject at the fixed _size scale.
            goBoneObject.transform.parent = goDBObject.transform;
            goBoneObject.transform.localPosition = Vector3.zero;
            Vector3 oldLocalScale = goBoneObject.transform.localScale;
            goBoneObject.transform.localScale = new Vector3(_size, _size, oldLocalScale.z);
        }

        void destoryBoneObject()
        {
            // Does nothing until goDBObject has been set, which happens on the first armature
            // build.
            if(goDBObject == null)
            {
                return;
            }

            if(_armature == null)
            {
                return;
            }

            // Disposes without nulling the field; SetBall nulls it beforehand through
            // clearDragonObject.
            _armature.Dispose();
        }

        public void PlayAnim(string strAnim, int time = -1)
        {
            // Throws if _currentTile is not a BallTile; rainbow balls have no clips and return
            // early.
            BallTile ball = (BallTile)_currentTile;
            if(ball.IsRainbow())
            {
                return;
            }

            if(_armature == null)
            {
                return;
            }

            // Special balls use electrified clips, so "standby" becomes "standby_electri". A clip
            // missing from the armature is skipped silently.
            if(ball.GetIsSpecial())
            {
                strAnim += "_electri";
            }

            if(_armature.animation.HasAnimation(strAnim))
            {
                _armature.animation.Play(strAnim, time);
            }
        }

        void clearDragonObject()
        {
            if(_armature != null)
            {
                _armature.Dispose();
                _armature = null;
            }

            if(_armatureSpecial != null)
            {
                _armatureSpecial.Dispose();
                _armatureSpecial = null;
            }
        }

        public void SetDragState()
        {
            // Enlarges goScale to 1.3× while the ball is dragged.
            goScale.transform.localScale = new Vector3(1.3f, 1.3f, 1.3f);
            
            BallTile ball = (BallTile)_currentTile;
            if (!ball.IsRainbow())
            {
                // Called without a null or HasAnimation check, so a non-rainbow ball needs an
                // armature with a "sway" clip.
                _armature.animation.Play("sway");
            }
        }
        
        /// <summary>
        /// Turns the ball into a destination preview. Rainbow balls show white at half alpha, other
        /// balls play "alpha", and the collider is disabled so the preview cannot be clicked.
        /// </summary>
        public void SetDestinationStat()
        {
            BallTile ball = (BallTile)_currentTile;
            if(ball.IsRainbow())
            {
                UISprite sprite = goSprite.GetComponent<UISprite>();
                Color c = new Color();
                c = Color.white;
                c.a = 0.5f;
                sprite.color = c;
            }
            else
            {
                _armature.animation.Play("alpha");
            }
            _isSelected = false;
            goCollider.SetActive(false);
        }

        public BallTile GetBall()
        {
            return (BallTile)_currentTile;
        }

        public override void PlayIdle()
        {
            // Plays "idle" with a play count of 2 (or "idle_electri" for special balls).
            PlayAnim("idle", 2);
        }

        /// <summary>
        /// Stops tweens and resets the scale before setSelectedSprite. Without that, a rainbow
        /// pulse started earlier would add to the new one. isDrag is not read here.
        /// </summary>
        public override void SetSelectedStat(bool isDrag = false)
        {
            _isSelected = true;
            _originalPos = transform.localPosition;
            iTween.Stop(this.gameObject);
            transform.localScale = new Vector3(1f, 1f, 1f);

            setSelectedSprite();        
        }

        public override void SetUnselectedStat()
        {
            _isSelected = false;
            _originalPos = transform.localPosition;
            iTween.Stop(this.gameObject);
            transform.localScale = new Vector3(1f, 1f, 1f);

            setUnselectedSprite();
        }

        public override void SetSortLayer(string layer, int order = 0)
        {
            base.SetSortLayer(layer, order);
            // The second armature draws one order above the requested order.
            if(_armatureSpecial != null)
            {
                _armatureSpecial.sortingLayerName = layer;
                _armatureSpecial.sortingOrder = order + 1;
            }

            if(goIconBomb.activeSelf)
            {
                GameObject parent = goIconBomb.transform.parent.gameObject;
                // In the highlight layer the bomb icon's parent gets its own UIPanel so the icon
                // draws in that layer. Turning the GameObject off and on makes its widgets pick up
                // the new panel.
                if(layer == WZLZDefine.HightLightLayer2)
                {
                    //add panel
                    UIPanel panel = parent.AddComponent<UIPanel>();
                    panel.sortingLayerName = WZLZDefine.HightLightLayer2;
                    panel.sortingOrder = 1;
                    panel.gameObject.SetActive(false);
                    panel.gameObject.SetActive(true);
                }
                else
                {
                    //remove panel
                    UIPanel panel = parent.GetComponent<UIPanel>();
                    if(panel != null)
                    {
                        GameObject.DestroyImmediate(panel);
                    }
                }
            }
        }

        protected void setBombBall()
        {
            goIconBomb.SetActive(true);
            UISprite sprite = goIconBomb.GetComponent<UISprite>();
            BallTile ball = (BallTile)_currentTile;
            BombType type = ball.GetBombType();

            // Sprite chosen by bomb type; any other type uses "Bomb64". MakePixelPerfect then
            // sizes the icon to that sprite.
            if(type == BombType.ColEliminate)
            {
                sprite.spriteName = "BombCol";
            }
            else if(type == BombType.RowEliminate)
            {
                sprite.spriteName = "BombRow";
            }
            else if(type == BombType.SlashEliminate)
            {
                sprite.spriteName = "BombSlash";
            }
            else if(type == BombType.BackSlashEliminate)
            {
                sprite.spriteName = "BombBackSlash";
            }
            else
            {
                sprite.spriteName = "Bomb64";
            }
            
            sprite.MakePixelPerfect();
        }

        protected void setSelectedSprite()
        {
            UISprite sprite = goSprite.GetComponent<UISprite>();
            sprite.color = Color.white;

            BallTile bt = (BallTile)_currentTile;
            if(bt.IsRainbow())
            {
                 sprite.spriteName = "rainbow";
                 sprite.MakePixelPerfect();

                 // Rainbow selection pulses between 1.1× and 1.3× every 0.24 s until a state
                 // change stops the tween.
                 transform.localScale = new Vector3(1.1f, 1.1f, 1.0f);
                 Vector3 toScale = new Vector3(1.3f, 1.3f, 1.0f);
                 iTween.ScaleTo(this.gameObject, iTween.Hash("scale", toScale, "islocal", true, "time", 0.24F, "looptype", iTween.LoopType.pingPong, "easetype", iTween.EaseType.easeOutQuad));
            }
            else
            {
                    PlayAnim("move", -1);
            }
        }

        protected void setUnselectedSprite()
        {
            UISprite sprite = goSprite.GetComponent<UISprite>();
            sprite.color = Color.white;

            BallTile bt = (BallTile)_currentTile;
            if(bt.IsRainbow())
            {
                sprite.spriteName = "rainbow";
                sprite.MakePixelPerfect();
            }
            else
            {
                PlayAnim("standby", -1);
            }
        }

        /// <summary>
        /// After the base move handling, the ball is put back in its unselected look.
        /// </summary>
        protected override void moveToDone(ClearResult cr)
        {
            base.moveToDone(cr);
            setUnselectedSprite();
        }

        void OnDestroy()
        {
            clearDragonObject();
        }

        public override void FlyToBoxAnim()
        {
            // Switches back to "standby" when an armature exists, then lets the base class run the
            // fly-to-box animation.
            if(_armature != null)
            {
                PlayAnim("standby", -1);
            }
            base.FlyToBoxAnim();
        }

        public override void PlayFadeSound()
        {
            SoundEffectManager.sharedSoundManager().PlaySoundEffect("Bubble2", 0.8f);
        }
    }
}
