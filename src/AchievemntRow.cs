/*
 * Fills one row of the achievements list from an Achievement and lets the player collect its
 * crystal reward. setAch must run first: it stores the achievement that collectReward and
 * setProgressCount read, and pushes its title, description, progress, bonus, colour and image into
 * the UI. collectReward marks the achievement collected, saves its stat, refreshes the manager's
 * available count and ends the achievements tutorial if its arrow is showing.
 */
using UnityEngine;
using UnityEngine.UI;

public class AchievemntRow : MonoBehaviour {
	

	public LanguageString title;
	public LanguageString description;
	public Text progressCount;
	public Text bonusCount;
	public Image img;
	public Image imgBG;
	public Image progress;
	public UnityEngine.UI.Button crystalsBtn;
	public AnimatedIcon check;
	public AnimatedIcon tutorArrow;

	Achievement ach;

	public void setAch(Achievement _ach){
		ach = _ach;
		// A collected achievement gets a disabled button plus the check mark, and an unfinished
		// one only a disabled button; a completed but uncollected one leaves the button as it is.
		if(ach.collected){
			crystalsBtn.interactable = false;
			check.gameObject.SetActive(true);
		}else if(!ach.completed){
			crystalsBtn.interactable = false;
		}

		setTitle(ach.title);
		// Below 100 percent the row shows the pre-completion text, and from 100 up the full
		// description.
		if(ach.progress < 100)
			setDescription(ach.preDescription);
		else
			setDescription(ach.description);
		setProgress(ach.progress);
		setProgressCount(ach.currentCount, ach.needCount);
		setBonusCount(ach.bonus);
		setColor(ach.color);
		setImage(ach.img);
	}

	public void setTitle(string txt){
		title.setText(txt, true);
	}

	public void setDescription(string txt){
		description.setText(txt, true);
	}

	public void setImage(Sprite _img){
		img.sprite =_img;
	}

	public void setProgress(float _progress){
		// Progress runs from 0 to 100 and becomes a 0 to 1 fill, so 45 fills 0.45 of the bar.
		progress.fillAmount = _progress/100f;
	}

	public void setBonusCount(int count){
		bonusCount.text = count.ToString();
	}

	public void collectReward(){
		// Both flags are checked so a second tap after collecting does nothing and the bonus is
		// paid once.
		if(ach.completed && ! ach.collected){

			if(Tutorial.inAchievTutor && tutorArrow.gameObject.activeSelf){
				tutorArrow.hideIcon();
				DB.setTutorDoneByType(TutorialType.Achievements);
				Tutorial.inAchievTutor = false;
			}
			UICollectEffect uiCollEff = UICollectEffect.getUICollectEffect(CollectEffectType.CrystalCrystal);
			uiCollEff.show(crystalsBtn.transform, CrystalCounter.obj.transform.parent, 0.9f, EffetColorType.Crystal, ach.bonus );
			ach.collected = true;
			DB.obj.saveAchievemntStat(ach.id, ach.getStat());
			crystalsBtn.interactable = false;
			UberMind.instance.achievementsManager.calculateAvaliableAchievCount();
			check.showIcon();
		}
	}

	public void setProgressCount(int curCount, int needCount){
		// The current count is capped at the target, so the label never reads past it.
		if(curCount > needCount)
			curCount = needCount;
		// For play-time achievements both counts are divided by 60 with integer division: 90 of
		// 300 shows "1/5", and 150 of 120 is capped to 120 and shows "2/2".
		if(ach.basedOnProperty== "totalGameplay"){
			curCount /= 60;
			needCount /=60;
		}
		progressCount.text = curCount+"/"+needCount;
	}

	public void setColor(Color col){
		Text titleText = title.GetComponent<Text>();
		titleText.color = col;

		imgBG.color = col;
		
		bonusCount.color = col;

		// Color is a struct, so the title, background and bonus above keep the full colour with
		// its alpha; the bar and count label below take only its RGB and keep their own alpha.
		col.a = progress.color.a;
		progress.color = col;

		col.a = progressCount.color.a;
		progressCount.color = col;
	}

}
