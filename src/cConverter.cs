/*
 * Maps gem, collect, skill, map-piece and battle-gold enum values to sprite and animator names, HP
 * values and rewards, and converts gem types between their plain colour and their bomb, horizontal
 * and vertical forms. One shared instance is reached through Instance. It keeps no state besides
 * that reference, so its methods can be called in any order. Most gem sprite names start from
 * f_ConvertGemTypeToBasicName and add a prefix or suffix, and an empty-string result marks an
 * unmapped type. f_ChangeToSpecial writes a converted type back into a board cell. The "2" collect
 * converters merge both line directions into one goal and pick a direction at random when turning
 * the goal back into a gem.
 */
using UnityEngine;

/// <summary>
/// Holds no per-instance data. The constructor is public, so callers can create extra instances
/// next to the shared one, and those behave the same.
/// </summary>
public class cConverter {
	public cConverter(){}
	
	/////singleton/////
	static private cConverter instance = null;
	static public cConverter Instance {
		get {
			// Lazy creation: the first read builds the object, and later reads return that same
			// object.
			if(instance == null){
				instance = new cConverter();
			}
			return instance;
		}
	}
	
	/////converter/////
	
	public string f_ConvertGemTypeToBasicName(GEM_TYPE gemType){
		// Gives a base asset name to each coloured gem and its bomb, horizontal and vertical
		// forms, and to the magic, bring-down, bush and cactus-bomb types. Each name is a
		// three-digit prefix plus a lowercase word, e.g. RED_HORIZON gives "007red_horizon". Any
		// other value falls through to string.Empty. The name builders below test for that value
		// so they never return a bare prefix.
		switch(gemType){
			case GEM_TYPE.BLUE: return "001blue";
			case GEM_TYPE.BLUE_BOMB: return "001blue_bomb";
			case GEM_TYPE.BLUE_HORIZON: return "001blue_horizon";
			case GEM_TYPE.BLUE_VERTICAL: return "001blue_vertical";
			
			case GEM_TYPE.CYAN: return "002cyan";
			case GEM_TYPE.CYAN_BOMB: return "002cyan_bomb";
			case GEM_TYPE.CYAN_HORIZON: return "002cyan_horizon";
			case GEM_TYPE.CYAN_VERTICAL: return "002cyan_vertical";
			
			case GEM_TYPE.GREEN: return "003green";
			case GEM_TYPE.GREEN_BOMB: return "003green_bomb";
			case GEM_TYPE.GREEN_HORIZON: return "003green_horizon";
			case GEM_TYPE.GREEN_VERTICAL: return "003green_vertical";
			
			case GEM_TYPE.ORANGE: return "005orange";
			case GEM_TYPE.ORANGE_BOMB: return "005orange_bomb";
			case GEM_TYPE.ORANGE_HORIZON: return "005orange_horizon";
			case GEM_TYPE.ORANGE_VERTICAL: return "005orange_vertical";
			
			case GEM_TYPE.PURPLE: return "006purple";
			case GEM_TYPE.PURPLE_BOMB: return "006purple_bomb";
			case GEM_TYPE.PURPLE_HORIZON: return "006purple_horizon";
			case GEM_TYPE.PURPLE_VERTICAL: return "006purple_vertical";
			
			case GEM_TYPE.RED: return "007red";
			case GEM_TYPE.RED_BOMB: return "007red_bomb";
			case GEM_TYPE.RED_HORIZON: return "007red_horizon";
			case GEM_TYPE.RED_VERTICAL: return "007red_vertical";
			
			case GEM_TYPE.YELLOW: return "008yellow";
			case GEM_TYPE.YELLOW_BOMB: return "008yellow_bomb";
			case GEM_TYPE.YELLOW_HORIZON: return "008yellow_horizon";
			case GEM_TYPE.YELLOW_VERTICAL: return "008yellow_vertical";
			
			case GEM_TYPE.MAGIC: return "004magic";
			case GEM_TYPE.BRING_DOWN_ITEM1: return "009item1";
			case GEM_TYPE.BRING_DOWN_ITEM2: return "009item2";
			case GEM_TYPE.BUSH: return "010bush";
			case GEM_TYPE.CACTUS_BOMB: return "011cactus_bomb";
		}
		return string.Empty;
	}
	
	/// <summary>
	/// Builds "gem_" + base name + an optional effect suffix. effectString must match exactly:
	/// "glow" adds "_glow" and "poison" adds "_poison". Any other value, including the default "",
	/// adds nothing. Example: GREEN_BOMB with "glow" gives "gem_003green_bomb_glow".
	/// </summary>
	public string f_ConvertGemTypeToSpriteName(GEM_TYPE gemType, string effectString = ""){
		string effect = string.Empty;
		if(effectString == "glow"){
			effect = "_glow";
		}else if(effectString == "poison"){
			effect = "_poison";
		}
		string result = string.Empty;
		result = f_ConvertGemTypeToBasicName(gemType);
		// An empty base name is returned as it is, so an unmapped type yields "" and not "gem_" or
		// "gem__glow".
		if(result != string.Empty && !result.Contains("map_item_")){
			result = "gem_" + result + effect;
		}
		return result;
	}
	
	/// <summary>
	/// Gives the same result as f_ConvertGemTypeToSpriteName with effectString "poison", e.g. BLUE
	/// gives "gem_001blue_poison". An unmapped type yields "".
	/// </summary>
	public string f_ConvertGemTypeToPoisonSpriteName(GEM_TYPE gemType){
		string result = string.Empty;
		result = f_ConvertGemTypeToBasicName(gemType);
		if(result != string.Empty){
			result = "gem_" + result + "_poison";
		}
		return result;
	}
	
	/// <summary>
	/// Unlike the gem builders, this holds full sprite names with "gem_" already included and does
	/// not go through f_ConvertGemTypeToBasicName. Each VERTICAL_OR_HORIZON goal falls through to
	/// its colour's horizontal sprite, because the goal has no single direction.
	/// </summary>
	public string f_ConvertCollectTypeToSpriteName(COLLECT_TYPE collectType){
		switch(collectType){
			case COLLECT_TYPE.BLUE: return "gem_001blue";
			case COLLECT_TYPE.BLUE_BOMB: return "gem_001blue_bomb";
			case COLLECT_TYPE.BLUE_HORIZON: 
			case COLLECT_TYPE.BLUE_VERTICAL_OR_HORIZON: return "gem_001blue_horizon";
			case COLLECT_TYPE.BLUE_VERTICAL: return "gem_001blue_vertical";
			
			case COLLECT_TYPE.CYAN: return "gem_002cyan";
			case COLLECT_TYPE.CYAN_BOMB: return "gem_002cyan_bomb";
			case COLLECT_TYPE.CYAN_HORIZON: 
			case COLLECT_TYPE.CYAN_VERTICAL_OR_HORIZON: return "gem_002cyan_horizon";
			case COLLECT_TYPE.CYAN_VERTICAL: return "gem_002cyan_vertical";
			
			case COLLECT_TYPE.GREEN: return "gem_003green";
			case COLLECT_TYPE.GREEN_BOMB: return "gem_003green_bomb";
			case COLLECT_TYPE.GREEN_HORIZON: 
			case COLLECT_TYPE.GREEN_VERTICAL_OR_HORIZON: return "gem_003green_horizon";
			case COLLECT_TYPE.GREEN_VERTICAL: return "gem_003green_vertical";
			
			case COLLECT_TYPE.ORANGE: return "gem_005orange";
			case COLLECT_TYPE.ORANGE_BOMB: return "gem_005orange_bomb";
			case COLLECT_TYPE.ORANGE_HORIZON: 
			case COLLECT_TYPE.ORANGE_VERTICAL_OR_HORIZON: return "gem_005orange_horizon";
			case COLLECT_TYPE.ORANGE_VERTICAL: return "gem_005orange_vertical";
			
			case COLLECT_TYPE.PURPLE: return "gem_006purple";
			case COLLECT_TYPE.PURPLE_BOMB: return "gem_006purple_bomb";
			case COLLECT_TYPE.PURPLE_HORIZON: 
			case COLLECT_TYPE.PURPLE_VERTICAL_OR_HORIZON: return "gem_006purple_horizon";
			case COLLECT_TYPE.PURPLE_VERTICAL: return "gem_006purple_vertical";
			
			case COLLECT_TYPE.RED: return "gem_007red";
			case COLLECT_TYPE.RED_BOMB: return "gem_007red_bomb";
			case COLLECT_TYPE.RED_HORIZON: 
			case COLLECT_TYPE.RED_VERTICAL_OR_HORIZON: return "gem_007red_horizon";
			case COLLECT_TYPE.RED_VERTICAL: return "gem_007red_vertical";
			
			case COLLECT_TYPE.YELLOW: return "gem_008yellow";
			case COLLECT_TYPE.YELLOW_BOMB: return "gem_008yellow_bomb";
			case COLLECT_TYPE.YELLOW_HORIZON: 
			case COLLECT_TYPE.YELLOW_VERTICAL_OR_HORIZON: return "gem_008yellow_horizon";
			case COLLECT_TYPE.YELLOW_VERTICAL: return "gem_008yellow_vertical";
			
			case COLLECT_TYPE.MAGIC: return "gem_004magic";
			// The glass goal is the one entry that uses a map-item sprite instead of a gem sprite.
			case COLLECT_TYPE.BREAK_ALL_GLASSES: return "map_item_004glass_1_layer";
			case COLLECT_TYPE.BRING_DOWN_ITEM1: return "gem_009item1";
			case COLLECT_TYPE.BRING_DOWN_ITEM2: return "gem_009item2";
			
		}
		// NONE and any value not listed above give string.Empty.
		return string.Empty;
	}
	
	/// <summary>
	/// Name of the animator controller for a gem's hint animation, e.g. MAGIC gives
	/// "anictrl_hint_004magic". Types without a base name give "" instead of a bare prefix.
	/// </summary>
	public string f_ConvertGemTypeToHintAniCtrlName(GEM_TYPE gemType){
		string result = string.Empty;
		result = f_ConvertGemTypeToBasicName(gemType);
		if(result != string.Empty){
			result = "anictrl_hint_" + result;
		}
		return result;
	}
	
	/// <summary>
	/// Maps a skill index from 0 to 9 to a sprite base and adds the level as a trailing number.
	/// </summary>
	public string f_ConvertSkillToSpriteName(int skillID, int skillLV){
		// skillLV arrives zero-based and the sprite suffix is one-based. So skillID 4 at level 0
		// gives "skill_011reshuffle1". The increment changes only the local copy.
		skillLV++;
		switch(skillID){
			case 0: return "skill_013rock_missile"+skillLV.ToString();
			case 1: return "skill_010power_thunder"+skillLV.ToString();
			case 2: return "skill_008mystery_gems"+skillLV.ToString();
			case 3: return "skill_012rich_world"+skillLV.ToString();
			case 4: return "skill_011reshuffle"+skillLV.ToString();
			case 5: return "skill_003holly_spirit"+skillLV.ToString();
			case 6: return "skill_002change_the_world"+skillLV.ToString();
			case 7: return "skill_004inverse"+skillLV.ToString();
			case 8: return "skill_001black_hole"+skillLV.ToString();
			case 9: return "skill_005lightning_spear"+skillLV.ToString();
		}
		// Any skillID outside 0 to 9 returns string.Empty, whatever the level.
		return string.Empty;
	}
	
	/// <summary>
	/// True only for the seven plain colours. Bomb, line and magic forms, bring-down items and all
	/// other types give false.
	/// </summary>
	public bool f_IsBasicType(GEM_TYPE gemType){
		if(gemType == GEM_TYPE.CYAN || gemType == GEM_TYPE.RED || gemType == GEM_TYPE.YELLOW || 
		gemType == GEM_TYPE.GREEN || gemType == GEM_TYPE.BLUE || gemType == GEM_TYPE.PURPLE || gemType == GEM_TYPE.ORANGE){
			return true;
		}
		return false;
	}
	
	/// <summary>
	/// True only for the seven horizontal line gems, each compared one by one.
	/// </summary>
	public bool f_IsHorizonType(GEM_TYPE gemType){
		if(gemType == GEM_TYPE.CYAN_HORIZON || gemType == GEM_TYPE.RED_HORIZON || gemType == GEM_TYPE.YELLOW_HORIZON || 
		   gemType == GEM_TYPE.GREEN_HORIZON || gemType == GEM_TYPE.BLUE_HORIZON || gemType == GEM_TYPE.PURPLE_HORIZON || gemType == GEM_TYPE.ORANGE_HORIZON){
			return true;
		}
		return false;
	}
	
	
	/// <summary>
	/// True only for the seven vertical line gems, each compared one by one, like f_IsHorizonType.
	/// </summary>
	public bool f_IsVerticalType(GEM_TYPE gemType){
		if(gemType == GEM_TYPE.CYAN_VERTICAL || gemType == GEM_TYPE.RED_VERTICAL || gemType == GEM_TYPE.YELLOW_VERTICAL || 
		   gemType == GEM_TYPE.GREEN_VERTICAL || gemType == GEM_TYPE.BLUE_VERTICAL || gemType == GEM_TYPE.PURPLE_VERTICAL || gemType == GEM_TYPE.ORANGE_VERTICAL){
			return true;
		}
		return false;
	}
	
	/// <summary>
	/// True only for the seven coloured bombs. CACTUS_BOMB is not among them.
	/// </summary>
	public bool f_IsBombType(GEM_TYPE gemType){
		if(gemType == GEM_TYPE.CYAN_BOMB || gemType == GEM_TYPE.RED_BOMB || gemType == GEM_TYPE.YELLOW_BOMB || 
		   gemType == GEM_TYPE.GREEN_BOMB || gemType == GEM_TYPE.BLUE_BOMB || gemType == GEM_TYPE.PURPLE_BOMB || gemType == GEM_TYPE.ORANGE_BOMB){
			return true;
		}
		return false;
	}
	
	/// <summary>
	/// True only for the two bring-down item types.
	/// </summary>
	public bool f_IsBringDownItemType(GEM_TYPE gemType){
		if(gemType == GEM_TYPE.BRING_DOWN_ITEM1 || gemType == GEM_TYPE.BRING_DOWN_ITEM2){
			return true;
		}
		return false;
	}
	
	/// <summary>
	/// Strips the special form from a coloured gem and returns its plain colour, e.g.
	/// PURPLE_VERTICAL gives PURPLE. Types with no colour, such as MAGIC or BUSH, come back
	/// unchanged, so the result is plain only when the input has a colour.
	/// </summary>
	public GEM_TYPE f_ConvertToBasicGemType(GEM_TYPE gemType){
		if(gemType == GEM_TYPE.CYAN || gemType == GEM_TYPE.CYAN_BOMB || gemType == GEM_TYPE.CYAN_HORIZON || gemType == GEM_TYPE.CYAN_VERTICAL){
			return GEM_TYPE.CYAN;
		}else if(gemType == GEM_TYPE.RED || gemType == GEM_TYPE.RED_BOMB || gemType == GEM_TYPE.RED_HORIZON || gemType == GEM_TYPE.RED_VERTICAL){
			return GEM_TYPE.RED;
		}else if(gemType == GEM_TYPE.YELLOW || gemType == GEM_TYPE.YELLOW_BOMB || gemType == GEM_TYPE.YELLOW_HORIZON || gemType == GEM_TYPE.YELLOW_VERTICAL){
			return GEM_TYPE.YELLOW;
		}else if(gemType == GEM_TYPE.GREEN || gemType == GEM_TYPE.GREEN_BOMB || gemType == GEM_TYPE.GREEN_HORIZON || gemType == GEM_TYPE.GREEN_VERTICAL){
			return GEM_TYPE.GREEN;
		}else if(gemType == GEM_TYPE.BLUE || gemType == GEM_TYPE.BLUE_BOMB || gemType == GEM_TYPE.BLUE_HORIZON || gemType == GEM_TYPE.BLUE_VERTICAL){
			return GEM_TYPE.BLUE;
		}else if(gemType == GEM_TYPE.PURPLE || gemType == GEM_TYPE.PURPLE_BOMB || gemType == GEM_TYPE.PURPLE_HORIZON || gemType == GEM_TYPE.PURPLE_VERTICAL){
			return GEM_TYPE.PURPLE;
		}else if(gemType == GEM_TYPE.ORANGE || gemType == GEM_TYPE.ORANGE_BOMB || gemType == GEM_TYPE.ORANGE_HORIZON || gemType == GEM_TYPE.ORANGE_VERTICAL){
			return GEM_TYPE.ORANGE;
		}
		return gemType;
	}
	
	/// <summary>
	/// Works in the opposite direction to f_ConvertToBasicGemType. It turns a plain colour into the
	/// requested form, e.g. GREEN with BOMB gives GREEN_BOMB. The input must be a plain colour: a
	/// gem already in a special form, such as RED_BOMB, matches no inner case.
	/// </summary>
	public GEM_TYPE f_ConvertToSpecialGemType(GEM_TYPE gemType, SPECIAL_GEM_TYPE specialGemType){
		switch(specialGemType){
			case SPECIAL_GEM_TYPE.BASIC:
				switch(gemType){
					case GEM_TYPE.CYAN: return GEM_TYPE.CYAN;
					case GEM_TYPE.RED: return GEM_TYPE.RED;
					case GEM_TYPE.YELLOW: return GEM_TYPE.YELLOW;
					case GEM_TYPE.GREEN: return GEM_TYPE.GREEN;
					case GEM_TYPE.BLUE: return GEM_TYPE.BLUE;
					case GEM_TYPE.PURPLE: return GEM_TYPE.PURPLE;
					case GEM_TYPE.ORANGE: return GEM_TYPE.ORANGE;
				}
				// Each break out of an inner switch reaches the final return, so an unmatched gem
				// type comes back unchanged.
				break;
			case SPECIAL_GEM_TYPE.HORIZON:
				switch(gemType){
					case GEM_TYPE.CYAN: return GEM_TYPE.CYAN_HORIZON;
					case GEM_TYPE.RED: return GEM_TYPE.RED_HORIZON;
					case GEM_TYPE.YELLOW: return GEM_TYPE.YELLOW_HORIZON;
					case GEM_TYPE.GREEN: return GEM_TYPE.GREEN_HORIZON;
					case GEM_TYPE.BLUE: return GEM_TYPE.BLUE_HORIZON;
					case GEM_TYPE.PURPLE: return GEM_TYPE.PURPLE_HORIZON;
					case GEM_TYPE.ORANGE: return GEM_TYPE.ORANGE_HORIZON;
				}
				break;
			case SPECIAL_GEM_TYPE.VERTICAL:
				switch(gemType){
					case GEM_TYPE.CYAN: return GEM_TYPE.CYAN_VERTICAL;
					case GEM_TYPE.RED: return GEM_TYPE.RED_VERTICAL;
					case GEM_TYPE.YELLOW: return GEM_TYPE.YELLOW_VERTICAL;
					case GEM_TYPE.GREEN: return GEM_TYPE.GREEN_VERTICAL;
					case GEM_TYPE.BLUE: return GEM_TYPE.BLUE_VERTICAL;
					case GEM_TYPE.PURPLE: return GEM_TYPE.PURPLE_VERTICAL;
					case GEM_TYPE.ORANGE: return GEM_TYPE.ORANGE_VERTICAL;
				}
				break;
			case SPECIAL_GEM_TYPE.BOMB:
				switch(gemType){
					case GEM_TYPE.CYAN: return GEM_TYPE.CYAN_BOMB;
					case GEM_TYPE.RED: return GEM_TYPE.RED_BOMB;
					case GEM_TYPE.YELLOW: return GEM_TYPE.YELLOW_BOMB;
					case GEM_TYPE.GREEN: return GEM_TYPE.GREEN_BOMB;
					case GEM_TYPE.BLUE: return GEM_TYPE.BLUE_BOMB;
					case GEM_TYPE.PURPLE: return GEM_TYPE.PURPLE_BOMB;
					case GEM_TYPE.ORANGE: return GEM_TYPE.ORANGE_BOMB;
				}
				break;
		}
		// This return is also reached for a specialGemType with no case here, such as MAGIC, and
		// then the gem type comes back as given.
		return gemType;
	}
	
	/// <summary>
	/// Replaces the gem at loc with a special version of its own colour. loc.x is the first matrix
	/// index and loc.y the second, and the cell must hold a gem object.
	/// </summary>
	public void f_ChangeToSpecial(Vector2i loc, cGem[,] matrix, SPECIAL_GEM_TYPE specialGemType){
		// The old type is read before f_SetType changes it, because the new type is derived from
		// it.
		GEM_TYPE originGemType = matrix[loc.x, loc.y].gemType;
		// MAGIC is handled here because f_ConvertToSpecialGemType has no MAGIC case and would
		// return the colour unchanged. The gem's colour is dropped for magic.
		if(specialGemType == SPECIAL_GEM_TYPE.MAGIC){
			matrix[loc.x, loc.y].f_SetType(GEM_TYPE.MAGIC, 0);
		}else{
			// If the cell already holds a special form, the conversion finds no match and the same
			// type is set again.
			matrix[loc.x, loc.y].f_SetType(f_ConvertToSpecialGemType(originGemType, specialGemType), 0);
		}
	}
	
	
	/// <summary>
	/// Has the same effect as f_ChangeToSpecial with SPECIAL_GEM_TYPE.MAGIC, but does not read the
	/// old type.
	/// </summary>
	public void f_ChangeToMagic(Vector2i loc, cGem[,] matrix){
		matrix[loc.x, loc.y].f_SetType(GEM_TYPE.MAGIC, 0);
	}
	
	/// <summary>
	/// Maps a gem to a collection goal of the same kind and keeps the horizontal and vertical forms
	/// separate, e.g. RED_VERTICAL gives RED_VERTICAL. BUSH, CACTUS_BOMB and other unlisted types
	/// give NONE.
	/// </summary>
	public COLLECT_TYPE f_ConvertGemTypeToCollectType1(GEM_TYPE gemType){
		switch(gemType){
			case GEM_TYPE.CYAN: return COLLECT_TYPE.CYAN;
			case GEM_TYPE.RED: return COLLECT_TYPE.RED;
			case GEM_TYPE.YELLOW: return COLLECT_TYPE.YELLOW;
			case GEM_TYPE.GREEN: return COLLECT_TYPE.GREEN;
			case GEM_TYPE.BLUE: return COLLECT_TYPE.BLUE;
			case GEM_TYPE.PURPLE: return COLLECT_TYPE.PURPLE;
			case GEM_TYPE.ORANGE: return COLLECT_TYPE.ORANGE;
			
			case GEM_TYPE.CYAN_HORIZON: return COLLECT_TYPE.CYAN_HORIZON;
			case GEM_TYPE.RED_HORIZON: return COLLECT_TYPE.RED_HORIZON;
			case GEM_TYPE.YELLOW_HORIZON: return COLLECT_TYPE.YELLOW_HORIZON;
			case GEM_TYPE.GREEN_HORIZON: return COLLECT_TYPE.GREEN_HORIZON;
			case GEM_TYPE.BLUE_HORIZON: return COLLECT_TYPE.BLUE_HORIZON;
			case GEM_TYPE.PURPLE_HORIZON: return COLLECT_TYPE.PURPLE_HORIZON;
			case GEM_TYPE.ORANGE_HORIZON: return COLLECT_TYPE.ORANGE_HORIZON;
			
			case GEM_TYPE.CYAN_VERTICAL: return COLLECT_TYPE.CYAN_VERTICAL;
			case GEM_TYPE.RED_VERTICAL: return COLLECT_TYPE.RED_VERTICAL;
			case GEM_TYPE.YELLOW_VERTICAL: return COLLECT_TYPE.YELLOW_VERTICAL;
			case GEM_TYPE.GREEN_VERTICAL: return COLLECT_TYPE.GREEN_VERTICAL;
			case GEM_TYPE.BLUE_VERTICAL: return COLLECT_TYPE.BLUE_VERTICAL;
			case GEM_TYPE.PURPLE_VERTICAL: return COLLECT_TYPE.PURPLE_VERTICAL;
			case GEM_TYPE.ORANGE_VERTICAL: return COLLECT_TYPE.ORANGE_VERTICAL;
			
			case GEM_TYPE.CYAN_BOMB: return COLLECT_TYPE.CYAN_BOMB;
			case GEM_TYPE.RED_BOMB: return COLLECT_TYPE.RED_BOMB;
			case GEM_TYPE.YELLOW_BOMB: return COLLECT_TYPE.YELLOW_BOMB;
			case GEM_TYPE.GREEN_BOMB: return COLLECT_TYPE.GREEN_BOMB;
			case GEM_TYPE.BLUE_BOMB: return COLLECT_TYPE.BLUE_BOMB;
			case GEM_TYPE.PURPLE_BOMB: return COLLECT_TYPE.PURPLE_BOMB;
			case GEM_TYPE.ORANGE_BOMB: return COLLECT_TYPE.ORANGE_BOMB;
			case GEM_TYPE.MAGIC: return COLLECT_TYPE.MAGIC;
			
			case GEM_TYPE.BRING_DOWN_ITEM1: return COLLECT_TYPE.BRING_DOWN_ITEM1;
			case GEM_TYPE.BRING_DOWN_ITEM2: return COLLECT_TYPE.BRING_DOWN_ITEM2;
			
		}
		return COLLECT_TYPE.NONE;
	}
	
	/// <summary>
	/// Works like f_ConvertGemTypeToCollectType1, except both line directions of a colour merge
	/// into one VERTICAL_OR_HORIZON goal. So BLUE_HORIZON and BLUE_VERTICAL both give
	/// BLUE_VERTICAL_OR_HORIZON. Unlisted types give NONE.
	/// </summary>
	public COLLECT_TYPE f_ConvertGemTypeToCollectType2(GEM_TYPE gemType){
		switch(gemType){
			case GEM_TYPE.CYAN: return COLLECT_TYPE.CYAN;
			case GEM_TYPE.RED: return COLLECT_TYPE.RED;
			case GEM_TYPE.YELLOW: return COLLECT_TYPE.YELLOW;
			case GEM_TYPE.GREEN: return COLLECT_TYPE.GREEN;
			case GEM_TYPE.BLUE: return COLLECT_TYPE.BLUE;
			case GEM_TYPE.PURPLE: return COLLECT_TYPE.PURPLE;
			case GEM_TYPE.ORANGE: return COLLECT_TYPE.ORANGE;
			
			case GEM_TYPE.CYAN_VERTICAL:
			case GEM_TYPE.CYAN_HORIZON: return COLLECT_TYPE.CYAN_VERTICAL_OR_HORIZON;
			case GEM_TYPE.RED_VERTICAL:
			case GEM_TYPE.RED_HORIZON: return COLLECT_TYPE.RED_VERTICAL_OR_HORIZON;
			case GEM_TYPE.YELLOW_VERTICAL:
			case GEM_TYPE.YELLOW_HORIZON: return COLLECT_TYPE.YELLOW_VERTICAL_OR_HORIZON;
			case GEM_TYPE.GREEN_VERTICAL:
			case GEM_TYPE.GREEN_HORIZON: return COLLECT_TYPE.GREEN_VERTICAL_OR_HORIZON;
			case GEM_TYPE.BLUE_VERTICAL:
			case GEM_TYPE.BLUE_HORIZON: return COLLECT_TYPE.BLUE_VERTICAL_OR_HORIZON;
			case GEM_TYPE.PURPLE_VERTICAL:
			case GEM_TYPE.PURPLE_HORIZON: return COLLECT_TYPE.PURPLE_VERTICAL_OR_HORIZON;
			case GEM_TYPE.ORANGE_VERTICAL: 
			case GEM_TYPE.ORANGE_HORIZON: return COLLECT_TYPE.ORANGE_VERTICAL_OR_HORIZON;
			
			case GEM_TYPE.CYAN_BOMB: return COLLECT_TYPE.CYAN_BOMB;
			case GEM_TYPE.RED_BOMB: return COLLECT_TYPE.RED_BOMB;
			case GEM_TYPE.YELLOW_BOMB: return COLLECT_TYPE.YELLOW_BOMB;
			case GEM_TYPE.GREEN_BOMB: return COLLECT_TYPE.GREEN_BOMB;
			case GEM_TYPE.BLUE_BOMB: return COLLECT_TYPE.BLUE_BOMB;
			case GEM_TYPE.PURPLE_BOMB: return COLLECT_TYPE.PURPLE_BOMB;
			case GEM_TYPE.ORANGE_BOMB: return COLLECT_TYPE.ORANGE_BOMB;
			case GEM_TYPE.MAGIC: return COLLECT_TYPE.MAGIC;
			
			case GEM_TYPE.BRING_DOWN_ITEM1: return COLLECT_TYPE.BRING_DOWN_ITEM1;
			case GEM_TYPE.BRING_DOWN_ITEM2: return COLLECT_TYPE.BRING_DOWN_ITEM2;
			
		}
		return COLLECT_TYPE.NONE;
	}
	
	/// <summary>
	/// Turns a goal from the merged scheme back into a gem of that goal's colour and form.
	/// </summary>
	public GEM_TYPE f_ConvertCollectType2ToGemType(COLLECT_TYPE collectType){
		switch(collectType){
			case COLLECT_TYPE.CYAN: return GEM_TYPE.CYAN;
			case COLLECT_TYPE.RED: return GEM_TYPE.RED;
			case COLLECT_TYPE.YELLOW: return GEM_TYPE.YELLOW;
			case COLLECT_TYPE.GREEN: return GEM_TYPE.GREEN;
			case COLLECT_TYPE.BLUE: return GEM_TYPE.BLUE;
			case COLLECT_TYPE.PURPLE: return GEM_TYPE.PURPLE;
			case COLLECT_TYPE.ORANGE: return GEM_TYPE.ORANGE;
			
			// Random.value is between 0 and 1 inclusive, so a value below 0.5 picks horizontal and
			// anything else picks vertical, about evenly. A gem converted to a goal and back can
			// therefore change direction: RED_VERTICAL may return as RED_HORIZON.
			case COLLECT_TYPE.CYAN_VERTICAL_OR_HORIZON: 
				if(Random.value < 0.5f){ return GEM_TYPE.CYAN_HORIZON; }else{ return GEM_TYPE.CYAN_VERTICAL; }
			case COLLECT_TYPE.RED_VERTICAL_OR_HORIZON: 
				if(Random.value < 0.5f){ return GEM_TYPE.RED_HORIZON; }else{ return GEM_TYPE.RED_VERTICAL; }
			case COLLECT_TYPE.YELLOW_VERTICAL_OR_HORIZON: 
				if(Random.value < 0.5f){ return GEM_TYPE.YELLOW_HORIZON; }else{ return GEM_TYPE.YELLOW_VERTICAL; }
			case COLLECT_TYPE.GREEN_VERTICAL_OR_HORIZON: 
				if(Random.value < 0.5f){ return GEM_TYPE.GREEN_HORIZON; }else{ return GEM_TYPE.GREEN_VERTICAL; }
			case COLLECT_TYPE.BLUE_VERTICAL_OR_HORIZON: 
				if(Random.value < 0.5f){ return GEM_TYPE.BLUE_HORIZON; }else{ return GEM_TYPE.BLUE_VERTICAL; }
			case COLLECT_TYPE.PURPLE_VERTICAL_OR_HORIZON: 
				if(Random.value < 0.5f){ return GEM_TYPE.PURPLE_HORIZON; }else{ return GEM_TYPE.PURPLE_VERTICAL; }
			case COLLECT_TYPE.ORANGE_VERTICAL_OR_HORIZON: 
				if(Random.value < 0.5f){ return GEM_TYPE.ORANGE_HORIZON; }else{ return GEM_TYPE.ORANGE_VERTICAL; }
			
			case COLLECT_TYPE.CYAN_BOMB: return GEM_TYPE.CYAN_BOMB;
			case COLLECT_TYPE.RED_BOMB: return GEM_TYPE.RED_BOMB;
			case COLLECT_TYPE.YELLOW_BOMB: return GEM_TYPE.YELLOW_BOMB;
			case COLLECT_TYPE.GREEN_BOMB: return GEM_TYPE.GREEN_BOMB;
			case COLLECT_TYPE.BLUE_BOMB: return GEM_TYPE.BLUE_BOMB;
			case COLLECT_TYPE.PURPLE_BOMB: return GEM_TYPE.PURPLE_BOMB;
			case COLLECT_TYPE.ORANGE_BOMB: return GEM_TYPE.ORANGE_BOMB;
		}
		// Every goal without a case above returns YELLOW. This includes NONE, MAGIC, the
		// bring-down items, BREAK_ALL_GLASSES and the single-direction HORIZON and VERTICAL goals.
		return GEM_TYPE.YELLOW;
	}
	
	/// <summary>
	/// Returns a fixed HP value for each goal kind: plain colour 1, line goals in either scheme 2,
	/// glass 2, bomb 3, magic 4 and bring-down items 5. NONE and unlisted goals give 0.
	/// </summary>
	public int f_ConvertCollectTypeToHP(COLLECT_TYPE collectType){
		switch(collectType){
			case COLLECT_TYPE.MAGIC: return 4;
			
			case COLLECT_TYPE.CYAN:
			case COLLECT_TYPE.BLUE:
			case COLLECT_TYPE.YELLOW:
			case COLLECT_TYPE.GREEN:
			case COLLECT_TYPE.RED:
			case COLLECT_TYPE.ORANGE:
			case COLLECT_TYPE.PURPLE: return 1;
			
			case COLLECT_TYPE.CYAN_BOMB:
			case COLLECT_TYPE.BLUE_BOMB:
			case COLLECT_TYPE.YELLOW_BOMB:
			case COLLECT_TYPE.GREEN_BOMB:
			case COLLECT_TYPE.RED_BOMB:
			case COLLECT_TYPE.ORANGE_BOMB:
			case COLLECT_TYPE.PURPLE_BOMB: return 3;
			
			case COLLECT_TYPE.CYAN_HORIZON:
			case COLLECT_TYPE.BLUE_HORIZON:
			case COLLECT_TYPE.YELLOW_HORIZON:
			case COLLECT_TYPE.GREEN_HORIZON:
			case COLLECT_TYPE.RED_HORIZON:
			case COLLECT_TYPE.ORANGE_HORIZON:
			case COLLECT_TYPE.PURPLE_HORIZON: return 2;
			
			case COLLECT_TYPE.CYAN_VERTICAL:
			case COLLECT_TYPE.BLUE_VERTICAL:
			case COLLECT_TYPE.YELLOW_VERTICAL:
			case COLLECT_TYPE.GREEN_VERTICAL:
			case COLLECT_TYPE.RED_VERTICAL:
			case COLLECT_TYPE.ORANGE_VERTICAL:
			case COLLECT_TYPE.PURPLE_VERTICAL: return 2;
			
			case COLLECT_TYPE.CYAN_VERTICAL_OR_HORIZON:
			case COLLECT_TYPE.BLUE_VERTICAL_OR_HORIZON:
			case COLLECT_TYPE.YELLOW_VERTICAL_OR_HORIZON:
			case COLLECT_TYPE.GREEN_VERTICAL_OR_HORIZON:
			case COLLECT_TYPE.RED_VERTICAL_OR_HORIZON:
			case COLLECT_TYPE.ORANGE_VERTICAL_OR_HORIZON:
			case COLLECT_TYPE.PURPLE_VERTICAL_OR_HORIZON: return 2;
			case COLLECT_TYPE.BREAK_ALL_GLASSES: return 2;
			
			case COLLECT_TYPE.BRING_DOWN_ITEM1:
			case COLLECT_TYPE.BRING_DOWN_ITEM2: return 5;


		}
		return 0;
	}
	
	/// <summary>
	/// Only GLASS_1_LAYER has a goal. Every other map item type gives NONE.
	/// </summary>
	public COLLECT_TYPE f_ConvertPieceTypeToCollectType(MAP_ITEM_TYPE pieceType){
		switch(pieceType){
			case MAP_ITEM_TYPE.GLASS_1_LAYER: return COLLECT_TYPE.BREAK_ALL_GLASSES;
		}
		return COLLECT_TYPE.NONE;
	}
	
	/// <summary>
	/// Returns a fixed gold reward for each listed battle gold type. Any other type gives 0.
	/// </summary>
	public int f_ConvertBattleGoldTypeToReward(BATTLE_GOLD_TYPE type){
		switch(type){
			case BATTLE_GOLD_TYPE.FRIEND_AND_MM1: return 190;
			case BATTLE_GOLD_TYPE.MM2: return 950;
			case BATTLE_GOLD_TYPE.MM3: return 1900;
		}
		return 0;
	}

}
