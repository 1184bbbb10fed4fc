/*
 * Shows a conveyor floor tile as a DragonBones armature under an arrow object. The arrow is
 * rotated to the belt direction. SetConveyor must build the armature before setArrow runs, because
 * setArrow resets the armature's rotation. PlayConveyorAnim plays the "Conveyor" clip once,
 * PlayAnim ignores unknown clip names, and OnDestroy disposes the armature.
 */
using UnityEngine;
using WuZiLianZhu;
using DragonBones;

public class SpriteConveyorTile : SpriteTile
{
    FloorTile _conveyorTile;

    public GameObject goArrow;

    public SpriteConveyorTile()
        : base()
    {

    }

    public void SetConveyor(FloorTile conveyor)
    {
        _currentTile = conveyor;
        _conveyorTile = conveyor;

        // The static sprite is hidden; the armature under goArrow is what shows.
        goSprite.gameObject.SetActive(false);
        createDragonBone();
        DirectionType direction = conveyor.GetConveyorDirection();
        setArrow(direction);
    }

    public FloorTile GetConveyor()
    {
        return _conveyorTile;
    }

    void setArrow(DirectionType direction)
    {
        // Rotations relative to the unrotated art: Left 0°, Up -90°, Down 90°, Right 180°. Other
        // values leave the arrow as it is.
        if(direction == DirectionType.Up)
        {
            goArrow.transform.localRotation = Quaternion.Euler(0, 0 ,-90);
        }
        else if(direction == DirectionType.Down)
        {
            goArrow.transform.localRotation = Quaternion.Euler(0, 0 ,90);
        }
        else if(direction == DirectionType.Left)
        {
            goArrow.transform.localRotation = Quaternion.Euler(0, 0 ,0);
        }
        else if(direction == DirectionType.Right)
        {
            goArrow.transform.localRotation = Quaternion.Euler(0, 0 ,180);
        }

        // With zero local rotation the armature simply follows the arrow's rotation.
        _armature.gameObject.transform.localRotation = Quaternion.Euler(0,0,0);
    }
    
    DragonBones.UnityArmatureComponent _armature;
    void createDragonBone()
    {
        _armature = UnityFactory.factory.BuildArmatureComponent("Conveyor");
        GameObject goBoneObject = _armature.gameObject;
        _armature.sortingLayerName = WZLZDefine.GameScene03Layer;
        _armature.sortingOrder = 0;
        // Parenting under goArrow is what lets setArrow rotate the armature.
        goBoneObject.transform.parent = goArrow.transform;
        goBoneObject.transform.localPosition = Vector3.zero;
        int fixSize = 100;
        Vector3 oldLocalScale = goBoneObject.transform.localScale;
        goBoneObject.transform.localScale = new Vector3(fixSize, fixSize, oldLocalScale.z);
    }
    
    public void PlayConveyorAnim()
    {
        PlayAnim("Conveyor", 1);
    }
    
    public void PlayAnim(string strAnim, int time = -1)
    {
        if(_armature == null)
        {
            return;
        }
        
        if(_armature.animation.HasAnimation(strAnim))
        {
            _armature.animation.Play(strAnim, time);
        }
    }
    
    /// <summary>
    /// Nulls the field after disposing, so PlayAnim and later calls treat the armature as gone.
    /// </summary>
    void clearDragonObject()
    {
        if(_armature != null)
        {
            _armature.Dispose();
            _armature = null;
        }
    }
    
    void OnDestroy()
    {
        clearDragonObject();
    }
}
