/*
 * Moves a block back and forth one grid cell at a time every movePeriod seconds while the level is
 * playing. It turns around when the next cell in its direction is not air. The block's grid
 * position is updated as soon as a tween starts, so the onupdate checks look at the destination
 * cell. If that cell becomes occupied during the slide, they send the block back.
 */
using System.Collections;
using UnityEngine;

public class deathBlock : MonoBehaviour {
	private float movePeriod = 2;
	private float lastMove;
	private bool movingTop = true;
	private levelManager lvlMng;
	private block b;
	// Use this for initialization
	void Start () {
		lastMove = Time.time;
		lvlMng = GameObject.FindGameObjectWithTag("levelManager").GetComponent("levelManager") as levelManager;
		b=this.gameObject.GetComponent("block") as block;
	}
	
	// Update is called once per frame
	void Update () {
		if((Time.time - lastMove)>movePeriod && lvlMng.isPlaying){
			if(movingTop){
				if(lvlMng.getCurrentLevel().grid[(int)b.position.x, (int)b.position.y+1]==(int)enumType.air){
					moveUp();
				}else{
					movingTop=false;
					moveDown();
				}
			}else{
				if(lvlMng.getCurrentLevel().grid[(int)b.position.x, (int)b.position.y-1]==(int)enumType.air){
					moveDown();
				}else{
					movingTop=true;
					moveUp();
				}
			}
		}
	}
	
	void moveUp(){
		Hashtable ht = new Hashtable() ;
		ht.Add("time",0.5);
		ht.Add("easetype", iTween.EaseType.easeOutSine);
		// Grid y maps to world z, and the height stays the same.
		ht.Add("position", new Vector3(b.position.x,transform.position.y,b.position.y+1));
		ht.Add("onupdate","checkObstacleTop");
		iTween.MoveTo(this.gameObject, ht) ;
		b.position.y+=1;
		lastMove=Time.time;
	}
	
	void moveDown(){
		Hashtable ht = new Hashtable() ;
		ht.Add("time",0.5);
		ht.Add("easetype", iTween.EaseType.easeOutSine);
		ht.Add("position", new Vector3(b.position.x,transform.position.y,b.position.y-1));
		ht.Add("onupdate","checkObstacleBot");
		iTween.MoveTo(this.gameObject, ht) ;
		b.position.y-=1;
		lastMove=Time.time;
	}
	
	void checkObstacleTop(){
		if(lvlMng.getCurrentLevel().grid[(int)b.position.x, (int)b.position.y]!=(int)enumType.air){
			moveDown();
		}
	}
	
	void checkObstacleBot(){
		if(lvlMng.getCurrentLevel().grid[(int)b.position.x, (int)b.position.y]!=(int)enumType.air){
			moveUp();
		}
	}
}
