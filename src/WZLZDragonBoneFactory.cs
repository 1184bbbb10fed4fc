/*
 * Lazily created single instance that loads seven sprite-ball skeleton and texture atlas data sets
 * into the shared DragonBones UnityFactory. SharedIntance creates the instance on its first call
 * and returns that same object afterwards. Creating the instance loads nothing: the loading
 * happens only when a caller runs Init on it.
 */
using UnityEngine;

public class WZLZDragonBoneFactory
{
    /// <summary>
    /// Public and writable, so outside code can replace the instance or set it back to null, after
    /// which SharedIntance creates a new one.
    /// </summary>
    public static WZLZDragonBoneFactory mInst = null;

	public static WZLZDragonBoneFactory SharedIntance()
    {
        if (mInst == null)
            mInst = new WZLZDragonBoneFactory();
        return mInst;
    }

    
    /// <summary>
    /// Loads the skeleton and then the atlas for each of seven names. The files sit directly under
    /// DragonBone/SpriteBall rather than in per-name subfolders.
    /// </summary>
    public void Init()
    {
        DragonBones.UnityFactory.factory.LoadDragonBonesData("DragonBone/SpriteBall/Angry_ske");
        DragonBones.UnityFactory.factory.LoadTextureAtlasData("DragonBone/SpriteBall/Angry_tex");

        DragonBones.UnityFactory.factory.LoadDragonBonesData("DragonBone/SpriteBall/Coward_ske");
        DragonBones.UnityFactory.factory.LoadTextureAtlasData("DragonBone/SpriteBall/Coward_tex");

        DragonBones.UnityFactory.factory.LoadDragonBonesData("DragonBone/SpriteBall/Determined_ske");
        DragonBones.UnityFactory.factory.LoadTextureAtlasData("DragonBone/SpriteBall/Determined_tex");

        DragonBones.UnityFactory.factory.LoadDragonBonesData("DragonBone/SpriteBall/Hate_ske");
        DragonBones.UnityFactory.factory.LoadTextureAtlasData("DragonBone/SpriteBall/Hate_tex");

        DragonBones.UnityFactory.factory.LoadDragonBonesData("DragonBone/SpriteBall/Love_ske");
        DragonBones.UnityFactory.factory.LoadTextureAtlasData("DragonBone/SpriteBall/Love_tex");

        DragonBones.UnityFactory.factory.LoadDragonBonesData("DragonBone/SpriteBall/Sad_ske");
        DragonBones.UnityFactory.factory.LoadTextureAtlasData("DragonBone/SpriteBall/Sad_tex");

        DragonBones.UnityFactory.factory.LoadDragonBonesData("DragonBone/SpriteBall/Smile_ske");
        DragonBones.UnityFactory.factory.LoadTextureAtlasData("DragonBone/SpriteBall/Smile_tex");
    }
}
