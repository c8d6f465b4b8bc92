/*
 * Captures the screen to a PNG in a Rendered folder under the data path, or in its AddFolder
 * subfolder. Pressing Tab, or setting screenshot true, triggers a capture. At start a set flag
 * becomes one capture a second later. Start also raises anti-aliasing to 8 and forces anisotropic
 * filtering.
 */
using UnityEngine;
using System.IO;
public class SaveTOPNG : MonoBehaviour { 
        public RenderTexture texture;
        public bool screenshot;
        public string Name;
        private string fileName;
        public bool RandomID;
        public bool AddcurId;
        public string AddFolder;
        public int curId = 1;
        
        void Start(){
        	QualitySettings.antiAliasing = 8;
		    QualitySettings.anisotropicFiltering = AnisotropicFiltering.ForceEnable;
		    if (screenshot) {
			    screenshot = false;
			    this.Invoke("DoScreenShoot",1);
		    }
		}
	        
        void Update() {
		    if (Input.GetKeyDown(KeyCode.Tab)) {
			    screenshot = true;
		    }
		    if (screenshot) {
			    DoScreenShoot();
		    }
		}
	
		    void DoScreenShoot()
		    {
		        Texture2D img = new Texture2D(Screen.width, Screen.height);
		        img.ReadPixels(new Rect(0, 0, Screen.width, Screen.height), 0, 0);
		        img.Apply();
		
		        byte[] bytes = img.EncodeToPNG();
		        Destroy(img);
		        if(AddFolder != string.Empty){
			        if(!Directory.Exists(Application.dataPath+"/Rendered/"+AddFolder+"/")){
			        	Directory.CreateDirectory(Application.dataPath+"/Rendered/"+AddFolder+"/");
			        }
		        }
		        else if(!Directory.Exists(Application.dataPath+"/Rendered/")){
		        	Directory.CreateDirectory(Application.dataPath+"/Rendered/");
		        }
		        if(RandomID){
		        	// Random.Range with int arguments excludes the top value, so the suffix is 0
		        	// to 254.
		        	fileName = Name+Random.Range(0,255);
		        }
		        else{
		        	fileName = Name;
		        }
		        if(AddcurId){
		        	// Example: Name shot with curId 3 gives shot (3). curId then counts up after
		        	// every capture.
		        	fileName = fileName+" ("+curId+")";
		        }
		        if(AddFolder != string.Empty){
		       		File.WriteAllBytes(Application.dataPath + "/Rendered/"+AddFolder+"/"+fileName+".png", bytes);
		        }
		        else{
		 	        File.WriteAllBytes(Application.dataPath + "/Rendered/"+fileName+".png", bytes);
		        }       
 		        Debug.Log(""+Application.dataPath + "/Rendered/"+AddFolder+"/"+fileName+".png");
		        curId++;
		        // Clearing the flag makes Update capture once per request instead of every frame.
		        screenshot = false;
		    }
}
