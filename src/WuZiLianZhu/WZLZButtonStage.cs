/*
 * A stage button on the level map. init shows the stage number and sets the lock or sword state by
 * comparing the stage with lastStageId. It shows stars from the optional record, and a click
 * passes the stored stage id to the callback.
 */
using UnityEngine;
namespace WuZiLianZhu
{
	public class WZLZButtonStage : MonoBehaviour 
	{
	    public GameObject goLock;
	   	public GameObject goSword;

	   	public UILabel lblStage;
		public UISprite spriteButton;

	    public GameObject goStar1;
	    public GameObject goStar2;
	    public GameObject goStar3;
        
        public GameObject goNodeHard;
        public GameObject goNodeSuperStar;	

        private int _stageId;
    	public void Awake()
    	{
    		UIEventListener.Get(gameObject).onClick += btnClick;
            // Hard and super-star markers stay hidden unless a record turns them on.
            if (goNodeHard != null)
            {
                goNodeHard.SetActive(false);
            }
            if (goNodeSuperStar != null)
            {
                goNodeSuperStar.SetActive(false);
            }
    	}

		ButtonStageClickDelegate callback;
		public void init(int currentStage, int lastStageId, ButtonStageClickDelegate cb, WZLZStageRecord rec = null)
		{
			_stageId = currentStage;
			callback = cb;
				
			lblStage.text = string.Empty + currentStage;
	        int star = 0;
            // Without a record, no stars show and the hard and super-star markers keep their
            // current state.
            if (rec != null)
            {
                star = rec.star;
                goNodeHard.SetActive(rec.hard);
                goNodeSuperStar.SetActive(rec.superStar);
            }

			UIButton btn = gameObject.GetComponent<UIButton>();
	        // Example with lastStageId 5: stage 3 is open, stage 5 shows the sword on a pink
	        // button, and stage 7 is locked, grey and disabled.
	        if(currentStage < lastStageId)
	        {
	        	goLock.SetActive(false);
				goSword.SetActive(false);
				btn.isEnabled = true;
	        }
	        else if(currentStage == lastStageId)
	        {
	        	goLock.SetActive(false);
				goSword.SetActive(true);
				btn.isEnabled = true;
				spriteButton.spriteName = "LevelPinkButton";
	        }
	        else
	        {
	        	goLock.SetActive(true);
				spriteButton.spriteName = "LevelGreyButton";
				goSword.SetActive(false);
	        	btn.isEnabled = false;
	        }
	        
	        // Any star value other than 1, 2 or 3 shows no stars.
	        if(star == 3)
	        {
		        goStar1.SetActive(true);
				goStar2.SetActive(true);
				goStar3.SetActive(true);
	        }
	        else if(star == 2)
	        {
		        goStar1.SetActive(true);
				goStar2.SetActive(true);
				goStar3.SetActive(false);     	
	        }
	        else if(star == 1)
	        {
		        goStar1.SetActive(true);
				goStar2.SetActive(false);
				goStar3.SetActive(false);     	
	        }
	        else
	        {
		        goStar1.SetActive(false);
				goStar2.SetActive(false);
				goStar3.SetActive(false);   
	        }

		}

		/// <summary>
		/// Reports the id saved by init; before init the callback is null and nothing happens.
		/// </summary>
		void btnClick(GameObject go)
		{
			if(callback != null)
				callback(_stageId);
		}

		public int GetStageId()
		{
			return _stageId;
		}

	}
}
