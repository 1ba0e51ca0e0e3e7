/*
 * Moves a dinosaur, either the player or an NPC, one step each time onUpdate is called, after
 * reset has bound its model, animation and camera offsets. Each step either plays a death fall, or
 * runs a jump arc, gravity and landing on cars through the current Road, or runs and idles from
 * flags or the A/D keys. Jump starts a jump only when grounded; otherwise it buffers one, which
 * the next grounded update fires. Hurt handling shares protectTime and flashDelay with flashHurt,
 * which blinks the model by zeroing its scale.
 */
using UnityEngine;

public class DinoControl : MonoBehaviour {
	public bool left, right, jump,jumpl,jumpr;
	public bool isNpc;
	/// <summary>
	/// Per-frame drop in height; zero means a fall has not started, so the next fall is seeded at
	/// 0.03 and grows by 1.2 each frame (0.03, 0.036, 0.0432...).
	/// </summary>
	private float falling=0;
	public bool onCarTop;
	private Animation _animation;
	private float posz;
	public float jumpLen;
	/// <summary>
	/// Height at takeoff; the jump arc is added on top of it, so a jump from a car roof peaks above
	/// the roof.
	/// </summary>
	private float jumpYborn=0;
	public float halfMaxDis;
	public int roadId;
	public int npcState;
	public Road nextRoad;
	public Car myCar;
	public Car lastCar=null;
	public Road myRoad;
	public Road lastRoad;
	
	public float runSpeed=0.15f;
	public float jumpSpeed=0.2f;
	public float jumpHight=5;
	[SerializeField]
public int runRadio=30;
	private float bornyoff=0;
	private float cameraOffy=0;
	private float cameraOffz=0;
	private float cameraOffx=0;
	public int protectTime=0;
/// <summary>
/// Added to every moveMe step, so the dino keeps drifting sideways. It takes a car's speed on
/// jumping or sliding off the car and is zeroed on landing on the ground, on a car or when hurt.
/// </summary>
public float guanxing=0;
public float hurty=0.8f;
	private DinoModel dinoModel;
	/// <summary>
	/// Positive values count hidden frames and negative values count visible frames of the hurt
	/// blink.
	/// </summary>
	private int flashDelay=0;
	Vector3 oriScale;
	bool nextJump=false;
	bool nextJumpL=false;
	bool nextJumpR=false;
	public float onGroudTime=0F;
	public bool ondie=false;
	public float dieTime=0F;
	public bool fearTrex=true;
	// Use this for initialization
	void Start () {
	
	}

	/// <summary>
	/// Must run before onUpdate, since onUpdate uses dinoModel and the camera offsets. The offsets
	/// are read from the camera's current position, so the camera should be in its starting pose
	/// when this runs.
	/// </summary>
	public void  reset(DinoModel model){
		dinoModel= model;
		halfMaxDis=DEF.JumpLength/2;
		_animation=gameObject.GetComponent<Animation>();
		if(_animation==null){
			_animation=transform.GetChild(0).GetComponent<Animation>();
		}
		cameraOffx=Camera.main.transform.position.x;
		cameraOffy=Camera.main.transform.position.y;
		cameraOffz=Camera.main.transform.position.z;
		ondie=false;
		if(false==isNpc){
			transform.position=new Vector3(0,0,0);
		}
		myCar=null;
		myRoad=null;
		left=false;
		right=false;
		jump=false;
		jumpl=false;
		jumpr=false;
		nextJump=false;
		nextJumpL=false;
		nextJumpR=false;
		oriScale=transform.localScale;
	}
	
	// Update is called once per frame
	public void onUpdate () {
		// A dead dino sinks with the same growing fall, stopping at 0.2 rather than 0, and skips
		// all other logic.
		if(ondie){
			myCar=null;
			float yy= transform.position.y;

			if(yy>0){
				if(falling==0){
					falling=0.03f;
				}
				yy-=falling;
				falling*=1.2f;
				if(yy<0.2f){
					yy=0.2f;
				}
			}
			transform.position=new Vector3( transform.position.x,yy,transform.position.z);
			return;
		}
		if(false==isNpc){
			// The camera eases 10% of the way each frame toward the dino plus the saved offset,
			// following only a third of its height.
			Vector3 camPos=new Vector3(cameraOffx+transform.position.x,cameraOffy+transform.position.y/3,cameraOffz+transform.position.z);
			Camera.main.transform.position=Vector3.Lerp(Camera.main.transform.position,camPos,0.1f);
		}
		flashHurt();
		
		// Gravity applies only while not jumping and only after a road has been assigned.
		if(false==jump&&false==jumpl&&false==jumpr && myRoad!=null){
			float yy= transform.position.y;
			
			
			if(yy>0){
				if(falling==0){
					falling=0.03f;
				}
				yy-=falling;
				falling*=1.2f;
				if(yy<0.0f){
					yy= 0.0f;
				}
				
				if(myRoad!=null){
					myRoad.checkDinoJumpDownOnCar(this,yy);	
				}
				if(myCar==null){
					if (_animation) {
						_animation.CrossFade(dinoModel.state_idle);
					}
					moveMe(0);
					transform.position=new Vector3( transform.position.x,yy,transform.position.z);
					return;
				}
				else if(false== myCar.checkDinoInTopRegion(this)){
					guanxing=myCar.speed;
					myCar=null;
					lastCar=null;
					falling=0.05f;
				}
				else{
					falling=0;
					transform.position=new Vector3( transform.position.x,myCar.high,transform.position.z);
					guanxing=0;
				}
			}
			else{
				// On the ground (y not above 0) all air state is cleared and the combo ends.
				falling=0;
				guanxing=0;
				myCar=null;
				lastCar=null;
				jumpYborn=0;
				Game.inst.resetCombo();
			}
			
			// A jump buffered while airborne fires here once the dino is on the ground or standing
			// on a car; an airborne, car-less dino returned earlier.
			if(nextJump || nextJumpL|| nextJumpR){
				Jump();
			}
		}
		if(jump || jumpl || jumpr){
		float z=0;
		// Sine arc over the remaining length: at takeoff jumpLen is JumpLength, giving sin(pi)=0;
		// halfway it gives sin(pi/2)=1, so the peak is jumpHight above jumpYborn. Each frame
		// consumes jumpSpeed, so a jump lasts about JumpLength/jumpSpeed frames.
		float yy= Mathf.Sin (jumpLen/(halfMaxDis*2)*3.1415926f)*jumpHight+jumpYborn;
			if(jumpLen>= jumpSpeed){
				z= jumpSpeed;
				jumpLen-=jumpSpeed;
			}
			else{
				z= jumpLen;
				jumpLen=0;
			}
			if (_animation) {
				_animation.CrossFade(dinoModel.state_jump);
			}
				// Landing on a car is checked only on the descending half of the arc.
				if(myRoad!=null && jumpLen<halfMaxDis){
					myRoad.checkDinoJumpDownOnCar(this,yy);	
				}
				

			if(jump){
				// If a car was caught, the jump ends at once, snapping to the car's height; a
				// forward jump also snaps to the car's z.
				if(myCar!=null){
					jumpLen=0;
					transform.position=new Vector3(transform.position.x,myCar.high,myCar.transform.position.z);
				}
				else{
					moveMe(0);
					transform.position=new Vector3(transform.position.x,yy,transform.position.z+z);
				}
				transform.rotation=Quaternion.Lerp(transform.rotation,Quaternion.Euler(new Vector3(0,0,0)),0.5f);
			}
			else if(jumpl){
				if(myCar!=null){
				jumpLen=0;
					transform.position=new Vector3(transform.position.x,myCar.high,transform.position.z);
				}
				else{
					moveMe(-z);
					transform.position=new Vector3(transform.position.x,yy,transform.position.z);
				}
				transform.rotation=Quaternion.Lerp(transform.rotation,Quaternion.Euler(new Vector3(0,-90,0)),0.5f);
			}
			else if(jumpr){
				if(myCar!=null){
					jumpLen=0;
					transform.position=new Vector3(transform.position.x,myCar.high,transform.position.z);
				}
				else{
					moveMe(z);
					transform.position=new Vector3(transform.position.x,yy,transform.position.z);
				}
				transform.rotation=Quaternion.Lerp(transform.rotation,Quaternion.Euler(new Vector3(0,90,0)),0.5f);
			}			

			// When the jump ends, the dino snaps to its road's z. The falling value of 0.25 makes
			// the first gravity step drop quickly.
			if(jumpLen<=0){
				jump=false;
				jumpl=false;
				jumpr=false;
				falling=0.25f;
				onGroudTime =Time.time;
				if(myRoad!=null){
					transform.position=new Vector3(transform.position.x,transform.position.y,myRoad.transform.position.z);
				}
				else{
					transform.position=new Vector3(transform.position.x,0,transform.position.z);
				}
			}
		}
		else if(right ||(false==isNpc && Input.GetKey (KeyCode.D))){
			if (_animation) {
				_animation.CrossFade(dinoModel.state_run);
			}
			moveMe(runSpeed);
			transform.rotation=Quaternion.Lerp(transform.rotation,Quaternion.Euler(new Vector3(0,90,0)),0.2f);
		}
		else if(left||(false==isNpc && Input.GetKey (KeyCode.A))){
			if (_animation) {
				_animation.CrossFade(dinoModel.state_run);
			}
			moveMe(-runSpeed);
			transform.rotation=Quaternion.Lerp(transform.rotation,Quaternion.Euler(new Vector3(0,-90,0)),0.2f);
		}
		
		else{
			if (_animation) {
				_animation.CrossFade(dinoModel.state_idle);
			}
			transform.rotation=Quaternion.Lerp(transform.rotation,Quaternion.Euler(new Vector3(0,0,0)),0.1f);
		}
		
	}
	
	public void onHurt(){
		if(false==isNpc){
			// Gives 140 update frames of blinking; onHurt itself does not check protectTime.
			protectTime=140;
			flashDelay=4;
			guanxing=0;
			Game.inst.resetCombo();
			Game.inst.addHeart(-1,-1);
		}
		else{
			
			die();
		}
	}
	
	public void playIdle(){
		if (_animation) {
			_animation.CrossFade(dinoModel.state_idle);
		}
	}
	/// <summary>
	/// Blink cycle: 4 hidden frames, then repeated rounds of 8 visible and 6 hidden, until
	/// protectTime runs out and the scale is restored.
	/// </summary>
	private void flashHurt(){
		if(protectTime>0){
			transform.position = new Vector3(transform.position.x,transform.position.y,transform.position.z);
			if(flashDelay>0){
				transform.localScale=new Vector3(0,0,0);
				flashDelay--;
				if(flashDelay==0){
					transform.localScale=oriScale;
					flashDelay=-8;
				}
			}
			else if(flashDelay<0){
				transform.localScale=oriScale;
				flashDelay++;
				if(flashDelay==0){
					transform.localScale=new Vector3(0,0,0);
					flashDelay=6;
				}
			}
			protectTime--;
			if(protectTime<=0){
				transform.localScale=oriScale;
			}
		}
		
	}
	
	/// <summary>
	/// Clamps x to ±runRadio; for example, x=29.9 plus a step of 0.15 gives 30.05, which is clamped
	/// to 30.
	/// </summary>
	public void moveMe(float xx){
		float x=transform.position.x+xx+guanxing;
		if(x<-runRadio){
			x=-runRadio;
		}
		if(x>runRadio){
			x=runRadio;
		}
		transform.position=new Vector3( x,transform.position.y,transform.position.z);
	}
	
	public void  Left(){
		left=true;
		right=false;
	}	
	public void Stop(){
		left=false;
		right=false;
	}	
	public void Right(){
		left=false;
		right=true;
	}
	public void Jump(){
		
		if(ondie){
			return;
		}
		// While in the air, only the last quarter of a jump (jumpLen below JumpLength/4) or a fall
		// with jumpLen 0 buffers the next jump; the held direction picks which flag is set.
		if(jump|| jumpl || jumpr || onGround()==false){
			
			
			if(left || (false==isNpc && Input.GetKey (KeyCode.A) )){
				if(jumpLen<DEF.JumpLength/4)
				{
				nextJumpL=true;
					nextJumpR=false;
					nextJump=false;
				}
			}
			else if( right  ||(false==isNpc && Input.GetKey (KeyCode.D))){
					if(jumpLen<DEF.JumpLength/4)
					{
					nextJumpR=true;
					nextJump=false;
				nextJumpL=false;
					}
			}
			else{
						if(jumpLen<DEF.JumpLength/4)
						{
				nextJumpL=false;				
					nextJump=true;
						nextJumpR=false;				
						}
						
					}
			
			return;
		}
		if(left ||(false==isNpc&& Input.GetKey (KeyCode.A) ) || nextJumpL==true){
			jumpl=true;
			if(false== isNpc){
				SoundManager.inst.play(SoundManager.SOUND_JUMP_0);
			}
		}
		else if(right ||(false==isNpc && Input.GetKey (KeyCode.D) ) || nextJumpR==true){
			jumpr=true;
			if(false== isNpc){
				SoundManager.inst.play(SoundManager.SOUND_JUMP_0);
			}

		}
		else{
			jump=true;
		}
			nextJumpL=false;
			nextJumpR=false;
			nextJump=false;
		if(jump){
			lastRoad=myRoad;
			Game.inst.startjump(this);
		}
		if(myCar!=null){
			guanxing=myCar.speed;
		}
		lastCar=myCar;
						// Pushed far into the future while airborne and set to the real time on
						// landing.
						onGroudTime = Time.time+1000;
						jumpLen= DEF.JumpLength;
						myCar=null;
						jumpYborn=transform.position.y;
	}
	
	public void  die(){
		
		falling=0;
				ondie=true;
				dieTime=Time.time;
				if (_animation) {
					_animation.CrossFade(dinoModel.state_die);
				}
	}
	public bool onGround(){
		// Standing on a car, or having no road yet, also counts as grounded.
		if( transform.position.y==0 || myCar!=null ||myRoad==null){
			return true;
		}
		return false;
	}
}
