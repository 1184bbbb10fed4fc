/*
 * Builds a DragonBones armature named by boneFileName as a child of this object, scaled by size,
 * and plays boneAnimName loopTime times, either at once or after a delay. OnDestroy disposes it.
 */
using UnityEngine;
using DragonBones;

public class DragonBonesAnimPlay : MonoBehaviour
{
    public string boneFileName;
    public string boneAnimName;
    private UnityArmatureComponent _armature;
    public int loopTime = 1;
    public float size = 140f;
    public DragonBonesAnimPlay()
    {
    }

    public void Play(float delay)
    {
        // A delay of exactly 0 builds synchronously; otherwise Invoke calls createBoneObject by
        // name later.
        if (delay == 0)
        {
            createBoneObject();
        }
        else
        {
            Invoke("createBoneObject", delay);
        }
    }

    private void createBoneObject()
    {
        if (_armature != null)
        {
            _armature.Dispose(true);
        }

        // An empty file name builds nothing; an empty animation name leaves the armature built but
        // not playing.
        if (boneFileName == string.Empty)
        {
            return;
        }

        _armature = DragonBones.UnityFactory.factory.BuildArmatureComponent(boneFileName);

        _armature.sortingLayerName = WZLZDefine.SpriteBallLayer;
        _armature.sortingOrder = 10;

        GameObject self = _armature.gameObject;
        self.transform.parent = this.gameObject.transform;
        self.transform.localPosition = Vector3.zero;
        Vector3 scale = self.transform.localScale;
        self.transform.localScale = new Vector3(size, size, scale.z);

        if (boneAnimName == string.Empty)
        {
            return;
        }
        _armature.animation.Play(boneAnimName, loopTime);
    }

    private void destorySelf()
    {
        Destroy(this.gameObject);
    }

    private void OnDestroy()
    {
        if (_armature != null)
        {
            _armature.Dispose(true);
        }
    }
}
