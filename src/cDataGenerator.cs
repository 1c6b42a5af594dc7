/*
 * Scans Assets/Resources recursively at Start and writes five newline-separated index files under
 * Assets/Data, holding texture, sprite, prefab, particle and animator-controller entries.
 * f_TexturePath walks each folder, groups its files by extension and hands each group to
 * f_ProcessFileEntry. That method skips names already recorded for the same type in m_Files_Path
 * and appends name:path lines, or sprite records from f_ParsingSprite, to the matching string
 * field. Start then drops each string's trailing newline and writes it out. Two further helpers
 * build a name list from ResourcesX2/defines and a list of download addresses from
 * ResourcesX2/dlcx2.
 */
using UnityEngine;
using System.Collections.Generic;
using System.IO;
using SimpleJSON;

public class cDataGenerator : MonoBehaviour {
	
	/// <summary>
	/// Each value becomes the numeric suffix of an m_Files_Path key, so the same base name can be
	/// recorded once per type.
	/// </summary>
	enum FILE_TYPE{
		PNG=0,
		TGA,	
		TXT,
		CTRL,
		PREFAB,
		PARTICLE,
	}
	
	/// <summary>
	/// The key is the base name plus the type number, e.g. "hero0" for hero.png and "hero1" for
	/// hero.tga. The value is the path relative to Resources, without its extension.
	/// </summary>
	Dictionary<string,string> m_Files_Path = new Dictionary<string, string>();
	List<string> m_Retina_Files_Path = new List<string>();
	string m_TotalString = string.Empty;
	string m_SpriteString = string.Empty;
	string m_PrefabsString = string.Empty;
	string m_ParticleString = string.Empty;
	string m_AniCtrlString = string.Empty;
	string m_SpriteStringRetina = string.Empty;

	// Use this for initialization
	void Start () {
		f_TexturePath(Application.dataPath+"/Resources");
		
		// Every entry was appended with a trailing "\n", so one character is cut from each string
		// before it is written.
		m_TotalString = m_TotalString.Substring(0,m_TotalString.Length-1);
		m_SpriteString = m_SpriteString.Substring(0,m_SpriteString.Length-1);
		m_PrefabsString = m_PrefabsString.Substring(0,m_PrefabsString.Length-1);
		m_ParticleString = m_ParticleString.Substring(0,m_ParticleString.Length-1);
		m_AniCtrlString = m_AniCtrlString.Substring(0,m_AniCtrlString.Length-1);
		
		File.WriteAllText(Application.dataPath+"/Data/texture_paths.txt",m_TotalString);
		File.WriteAllText(Application.dataPath+"/Data/sprite_paths.txt",m_SpriteString);
		File.WriteAllText(Application.dataPath+"/Data/prefabs_paths.txt",m_PrefabsString);
		File.WriteAllText(Application.dataPath+"/Data/particle_paths.txt",m_ParticleString);
		File.WriteAllText(Application.dataPath+"/Data/animator_controller_paths.txt",m_AniCtrlString);
	}
	
	/// <summary>
	/// Files in the current folder are processed before its subfolders, so when a name repeats, the
	/// first copy found wins and later ones are logged as duplicates.
	/// </summary>
	void f_TexturePath(string path){
		string[] fileEntries = Directory.GetFiles(path,"*.png");
		string[] fileEntries2 = Directory.GetFiles(path,"*.tga");
		string[] fileEntries3 = Directory.GetFiles(path,"*.txt");
		string[] fileEntries4 = Directory.GetFiles(path,"*.controller");
		string[] fileEntries5 = Directory.GetFiles(path,"*.prefab");
		
		f_ProcessFileEntry(fileEntries,FILE_TYPE.PNG);
		f_ProcessFileEntry(fileEntries2,FILE_TYPE.TGA);
		f_ProcessFileEntry(fileEntries3,FILE_TYPE.TXT);
		f_ProcessFileEntry(fileEntries4,FILE_TYPE.CTRL);
		f_ProcessFileEntry(fileEntries5,FILE_TYPE.PREFAB);
		
		
		string[] subDirs = Directory.GetDirectories(path);
		
		foreach(string dirPath in subDirs){
			f_TexturePath(dirPath);
		}
	}
	
	void f_ProcessFileEntry(string[] fileEntries,FILE_TYPE fileType){
		
			for(int i = 0; i< fileEntries.Length; i++){
		
			string filename = Path.GetFileName(fileEntries[i]);
			string parentpath = Path.GetFullPath(fileEntries[i]);
			string extention = Path.GetExtension(fileEntries[i]);
			
			// Removes the extension text wherever it occurs, so a full path ending in
			// Resources/ui/hero.png ends in Resources/ui/hero.
			filename = filename.Replace(extention,string.Empty);
			parentpath = parentpath.Replace(extention,string.Empty);
			string tempPath = filename+(int)fileType;
			
			// Repeated prefab names are skipped without a log.
			if(m_Files_Path.ContainsKey(tempPath) == true){
				if(fileType != FILE_TYPE.PREFAB){
					Debug.LogError("Duplicate Filename = "+filename);
				}
			}else{
				//Windows Path
				parentpath = parentpath.Replace("\\","/");
				// With separators normalised, stripping the Resources root leaves a relative path
				// such as "ui/hero".
				parentpath = parentpath.Replace(Application.dataPath+"/Resources/",string.Empty);
				
				// 1 marks a prefab under prefabs/640_960, 2 one under prefabs/particle_1.00, and 3
				// any other prefab. Files that are not prefabs stay 0.
				int bParticleFile = 0;
				
				if(fileType == FILE_TYPE.PREFAB){
					if(parentpath.Contains("prefabs/640_960"))
						bParticleFile = 1;
					else if(parentpath.Contains("prefabs/particle_1.00"))
						bParticleFile = 2;
					else
						bParticleFile = 3;
				}
				
				// Other prefabs are dropped before their key is added, so they never block a later
				// file with the same name.
				if(bParticleFile == 3){
					continue;
				}
				
				m_Files_Path.Add(tempPath,parentpath);
				
				switch(fileType){
				case FILE_TYPE.CTRL:
					m_AniCtrlString += filename+":"+parentpath+"\n";
					break;
				case FILE_TYPE.PREFAB:
					if(bParticleFile == 1)
						m_PrefabsString += filename+":"+parentpath+"\n";
					else
						m_ParticleString += filename+":"+parentpath+"\n";
					break;
				case FILE_TYPE.TXT:
					// A TXT file is read as sprite sheet JSON, and its frame records take the
					// place of a name:path line.
					m_SpriteString += f_ParsingSprite(fileEntries[i],filename) + "\n";
					break;
				case FILE_TYPE.PNG:
				case FILE_TYPE.TGA:
					m_TotalString += filename+":"+parentpath+"\n";
					break;
				}
			}
		}
	}
	
	/// <summary>
	/// Collects the base names of the .txt files in ResourcesX2/defines, excluding "spritefiles"
	/// and logging repeats, into m_Retina_Files_Path and into newline-separated
	/// m_SpriteStringRetina.
	/// </summary>
	void f_RetinaDefinesPath(){
		string[] fileEntries = Directory.GetFiles(Application.dataPath+"/ResourcesX2/defines","*.txt");
		
		for(int i = 0; i< fileEntries.Length; i++){
			string filename = Path.GetFileName(fileEntries[i]);
			string extention = Path.GetExtension(fileEntries[i]);
			
			filename = filename.Replace(extention,string.Empty);
			
			if(m_Retina_Files_Path.Contains(filename) == true){
				Debug.LogError("Duplicate Retina Filename = "+filename);
			}else{
				if(filename == "spritefiles")
					continue;
				
				m_Retina_Files_Path.Add(filename);
				if(i == 0){
					m_SpriteStringRetina += filename;
				}else{
					m_SpriteStringRetina += "\n"+filename;
				}
			}
		}
	}
	
	/// <summary>
	/// Returns one address per distinct .png or .tga base name, built as prefix + "/iphone_" + name
	/// + ".unity3d" and separated by newlines. Names repeated across folders are logged and left
	/// out.
	/// </summary>
	string f_RetinaDownloadLinks(){
		string downloads = string.Empty;
		List<string> filenamestack = new List<string>();
		
		string prefix = "https://downloads.example/u/000000000";
		
		string[] subdirs = Directory.GetDirectories(Application.dataPath+"/ResourcesX2/dlcx2");
		
		// The extra pass at k == subdirs.Length reads the dlcx2 root itself, after all of its
		// subfolders.
		for(int k = 0; k <= subdirs.Length; k++){
			string[] fileEntries;
			string[] fileEntries2;
			if(k == subdirs.Length){
				fileEntries = Directory.GetFiles(Application.dataPath+"/ResourcesX2/dlcx2","*.png");
				fileEntries2 = Directory.GetFiles(Application.dataPath+"/ResourcesX2/dlcx2","*.tga");
			}else{
				fileEntries = Directory.GetFiles(subdirs[k],"*.png");
				fileEntries2 = Directory.GetFiles(subdirs[k],"*.tga");
			}
		
			for(int i = 0; i< fileEntries.Length; i++){
				string filename = Path.GetFileName(fileEntries[i]);
				string extention = Path.GetExtension(fileEntries[i]);
				
				filename = filename.Replace(extention,string.Empty);
				if(filenamestack.Contains(filename) == true){
					Debug.LogError("Duplicate Filename = "+filename);
				}else{
					string downloadPath = prefix+"/iphone_"+filename+".unity3d";
					filenamestack.Add(filename);
					
					// Only the very first address is added without a leading newline.
					if(i == 0 && downloads == string.Empty){
						downloads += downloadPath;
					}else{
						downloads += "\n"+downloadPath;
					}
					
				}
			}
			
			for(int i = 0; i< fileEntries2.Length; i++){
				string filename = Path.GetFileName(fileEntries2[i]);
				string extention = Path.GetExtension(fileEntries2[i]);
				
				filename = filename.Replace(extention,string.Empty);
				if(filenamestack.Contains(filename) == true){
					Debug.LogError("Duplicate Filename = "+filename);
				}else{
					string downloadPath = prefix+"/iphone_"+filename+".unity3d";
					filenamestack.Add(filename);
					
					if(i == 0 && downloads == string.Empty){
						downloads += downloadPath;
					}else{
						downloads += "\n"+downloadPath;
					}
				}
			}
		}
		
		return downloads;
	}
	
	/// <summary>
	/// Turns a sprite sheet JSON file into one semicolon-separated record per frame
	/// (folder;name;x;y;w;h;pivotX;pivotY). Records are joined by "\n", with none after the last.
	/// </summary>
	string f_ParsingSprite(string pathToData,string filename){
		string contents = File.ReadAllText(pathToData);		
		string sptxt = string.Empty;
		// The folder is the base name minus its last 8 characters, so a 12-character name keeps
		// only its first 4.
		string spfolder = filename.Substring(0,filename.Length-8);

		JSONNode o = JSON.Parse(contents);
		int height = o["meta"]["size"]["h"].AsInt;
		List<string> frameskeys = o["frames"].KeyList;
		for(int i=0; i< frameskeys.Count; i++){
			
			string spritename = frameskeys[i];
			// Drops the key's last four characters, e.g. "coin.png" becomes "coin".
			spritename = spritename.Substring(0,spritename.Length-4);
			
			float width = o["frames"][i]["frame"]["w"].AsFloat;
			float dheight = o["frames"][i]["frame"]["h"].AsFloat;
			
			float frameX = o["frames"][i]["frame"]["x"].AsFloat;
			// Flips y to a bottom-left origin. With sheet height 1024, frame y 100 and h 50,
			// frameY is 1024 - 150 = 874.
			float frameY = height - (o["frames"][i]["frame"]["y"].AsFloat + dheight);
			
			float pivotx = 0.5f;
			float pivoty = 0.5f;
			
			// The pivot stays at the 0.5 centre unless the frame has a non-empty pivot x.
			string pivotStr = (string)o["frames"][i]["pivot"]["x"];
			if(pivotStr != null && pivotStr.Length > 0){
				pivotx = o["frames"][i]["pivot"]["x"].AsFloat;
				pivoty = o["frames"][i]["pivot"]["y"].AsFloat;
			}
			
			sptxt += spfolder+";"+spritename+";"+frameX.ToString()+";"+frameY.ToString()+";"+width.ToString()+";"+dheight.ToString()+";"+pivotx.ToString()+";"+pivoty.ToString();
			if(i < frameskeys.Count -1){
				sptxt += "\n";
			}
		}
		return sptxt;
	}
}
