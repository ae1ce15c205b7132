/*
 * Drives a renderer's material every frame by blending through a colour list and an alpha list,
 * passing a time value to the shader, stepping through a sprite-sheet grid, and optionally turning
 * the object toward the camera. Each effect has its own timer and index, advanced after the values
 * are written, so a segment change shows on the next frame.
 */
using UnityEngine;

public class ShaderPara : MonoBehaviour {
	public enum SCREENMODE {
		NONE = 1, ALPHA, BLEND, ALL
	};
	//是否顺序变色
	public bool colorAnim; 
	//是否顺序变透明
	public bool alphaAnim;
	//颜色变换间隔
	public float colorDelta = 1f;
	//颜色变换计时
	private float colorTime;
	//透明度变换间隔
	public float alphaDelta = 1f;
	//透明度变换计时
	private float alphaTime;
	//颜色变换初始索引
	private int colorIndex;
	//透明度初始索引
	private int alphaIndex;
	//是否跟个随摄像机看
	public bool billboard;
	//是否旋转
	public bool rotate;
	//是否只跟随Y轴
	public bool billboard_y;
	//颜色数组
	public Color[] color = new Color[1];
	//透明度数组
	public float[] alpha = new float[0];
	//特效类型
	public ShaderPara.SCREENMODE screenMode = SCREENMODE.ALPHA;
	//是否逐帧播放
	public bool anim;
	//逐帧数
	public int row = 1;
	public int column = 1;
	//逐帧动画时间
	private float animTime;
	//逐帧播放间隔
	public float animDelta;
	//序列帧初始索引
	private int animIndex;
	//逐帧动画是否需要重置
	private bool animReset;
	//是否与透明度变换同步时间
	public bool syncTime;
	public bool sceneView;
	public int queue = 4000;
	
	void Start () {
		renderer.material.renderQueue = queue;
		sceneView = false;
		if(anim && row>0 && column>0)
		{
			// Shows the top-left cell of the grid; with row 4 the V offset is 3/4 = 0.75.
			renderer.material.SetTextureOffset("_MainTex",new Vector2(0,(row-1f)/row));
			renderer.material.SetTextureScale("_MainTex",new Vector2(1f/column,1f/row));
		}
	}
	
	void Update () {
		//贴图时间
		if(syncTime){
			// Passes the time elapsed in the current alpha cycle; with alphaDelta 2 and three
			// alphas each segment lasts 1s, so index 1 at alphaTime 0.3 gives 1.3.
			renderer.material.SetFloat("_UVTime",alphaTime+(alphaDelta/(alpha.Length-1))*alphaIndex);
			renderer.material.SetFloat("_TranslateU",1f/alphaDelta);
		}else{
			renderer.material.SetFloat("_UVTime", Time.time);	
		}
		
		//变色
		if (color.Length > 0 && colorAnim) {
			// Each colour segment lasts colorDelta divided by the colour count, and the last
			// colour blends back to the first; colorDelta 1 with four colours gives 0.25s per
			// segment.
			Color colorTmp = Color.Lerp(color[colorIndex],color[(colorIndex + 1) % color.Length],colorTime / (colorDelta / color.Length));
			renderer.material.SetColor ("_Color", colorTmp);
			colorTime += Time.deltaTime;
		}
		//变透明
		if (alpha.Length > 0 && alphaAnim) 
		{
			if(syncTime)
			{	
				// In sync mode the index is not wrapped when it advances, so reaching the last
				// entry shows alpha[0] and restarts the cycle here.
				if(alphaIndex == alpha.Length-1){
					alphaIndex = 0;
					renderer.material.SetFloat("_Alpha", alpha[0]);
				}else {
					renderer.material.SetFloat("_Alpha", Mathf.Lerp(alpha[alphaIndex], alpha[(alphaIndex + 1) % alpha.Length],alphaTime / (alphaDelta / (alpha.Length-1))));
				}
			}else{
				renderer.material.SetFloat("_Alpha", Mathf.Lerp(alpha[alphaIndex], alpha[(alphaIndex + 1) % alpha.Length],alphaTime / (alphaDelta / alpha.Length)));
			}
			float deltaTime = Time.deltaTime;
			alphaTime += deltaTime;
		}
		//超过范围则修改变色数据
		if (color.Length > 0 && colorAnim && colorTime > colorDelta / color.Length) {
			colorTime = 0;
			colorIndex++;
			if (colorIndex > color.Length - 1) {
				colorIndex = 0;
			}
		}
		//超过范围则修改变透明度数据
		if (syncTime && alpha.Length > 0 && alphaAnim && alphaTime > alphaDelta / (alpha.Length-1)) 
		{
			alphaTime = 0;
			alphaIndex ++;
		}
		if (!syncTime && alpha.Length > 0 && alphaAnim && alphaTime > alphaDelta / alpha.Length) 
		{
			alphaTime = 0;
			alphaIndex ++;
			if(alphaIndex>alpha.Length-1){
				alphaIndex = 0;
			}
		}
		
		//特效类型
		renderer.material.SetFloat("_ScreenMode", (float)screenMode);
		
		//是否跟随摄像机看
		if (billboard) {
			Vector3 angle = transform.eulerAngles;
			// Yaw is the camera's yaw plus 180 degrees; pitch mirrors the camera's unless
			// billboard_y, which keeps the object upright.
			if (sceneView && Camera.current != null) {
				angle.y = Camera.current.transform.eulerAngles.y + 180f;
			} else if (!sceneView && Camera.mainCamera != null) {
				angle.y = Camera.mainCamera.transform.eulerAngles.y + 180f;
			}
			if (!billboard_y) {
				if (sceneView && Camera.current != null) {
					angle.x = - Camera.current.transform.eulerAngles.x;
				} else if (!sceneView && Camera.mainCamera != null) {
					angle.x = - Camera.mainCamera.transform.eulerAngles.x;
				}
			} else {
				angle.x = 0;
			}
			transform.eulerAngles = angle;
			if (rotate) {
				transform.Rotate(90,0,0);
			}
		}
		//逐帧动画
		if(anim && row>0 && column>0){
			// The flag makes the else branch restore the full texture once, after anim is turned
			// off.
			animReset = true;
			animTime += Time.deltaTime;
			// One frame lasts animDelta divided over all cells of the grid.
			if(animTime > animDelta / (row*column)){
				animTime = 0;
				animIndex ++;
				if(animIndex >= row*column){
					animIndex = 0;
				}
				// Cells run left to right, top row first; with row 2, column 3 and index 4 the
				// offset is (1/3, 0), the middle of the bottom row.
				renderer.material.SetTextureOffset("_MainTex",new Vector2((float)(animIndex%column)/(float)column,((float)(row - animIndex/column - 1))/(float)row));	
				renderer.material.SetTextureScale("_MainTex",new Vector2(1f/column,1f/row));
			}
		}else if(animReset){
			animIndex = 0;	
			renderer.material.SetTextureOffset("_MainTex",new Vector2(0,0));
			renderer.material.SetTextureScale("_MainTex",new Vector2(1,1));
			animReset = false;
		}
	}
}
