/*
 * Builds a floating AP, DP or HP change readout from separate NGUI sprites under a parent: a sign,
 * a stat label and one sprite per digit. Create sets the color from the value's sign first,
 * because every sprite created afterwards takes its name prefix from color_type_now. The sign and
 * digits are laid left to right by half-widths, then the row is shifted left by half its running x
 * and down by half the tallest scale plus 20.
 */
using UnityEngine;
using System.Collections.Generic;

public class NCRDamageText
{
	private enum COLOR_TYPE
	{
		white,
		red,
		green,
	}

	private COLOR_TYPE color_type_now;
	private float m_z = -15.0f;

	private readonly Vector3 HP_POS = new Vector3(0,0,-15.0f);
	private readonly Vector3 AP_POS = new Vector3(50.0f,-50.0f,-15.0f);
	private readonly Vector3 DP_POS = new Vector3(100.0f,-100.0f,-15.0f);

	public void Create(ref GameObject go_parent, string point_type, int point_value)
	{
		GameObject prent_object;

		List<GameObject> num_point = new List<GameObject>();

		if(point_value > 0)
		{
			color_type_now = COLOR_TYPE.green;
			prent_object = CreateNumberObject( go_parent, "+");
		}
		else if(point_value < 0)
		{
			color_type_now = COLOR_TYPE.red;
			prent_object = CreateNumberObject(go_parent, "-");
		}
		else
		{
			// Zero is drawn white but still carries a minus sign.
			color_type_now = COLOR_TYPE.white;
			prent_object = CreateNumberObject(go_parent, "-");
		}

		Vector3 offset_pos;
		offset_pos = new Vector3();
		offset_pos.z = m_z;
			
		// Any type other than "ap" or "dp" uses the HP offset.
		if(point_type.Equals("ap") == true)
		{
			offset_pos = AP_POS;
		}
		else if(point_type.Equals("dp") == true)
		{
			offset_pos = DP_POS;
		}
		else
		{
			//hp
			offset_pos = HP_POS;
		}

		GameObject point_object = CreateNumberObject( go_parent, point_type);
		string str_value = point_value.ToString();
		
		for(int i = 0; i < str_value.Length; i ++)
		{
			// The minus character is skipped because the sign has its own sprite; e.g. -35 yields
			// digit sprites "3" and "5".
			if(str_value[i].ToString().CompareTo("-") != 0)
			{
				num_point.Add( CreateNumberObject( go_parent, str_value[i].ToString()) );
			}
		}

		Vector3 size = point_object.transform.localScale;
		Vector3 pos = point_object.transform.localPosition;
		// The stat label is raised by half its scale height plus the type's y offset; its x is
		// left unchanged.
		pos.y += ((size.y/2)+offset_pos.y);
		pos.z = m_z;

		point_object.transform.localPosition = pos;
		prent_object.transform.localPosition = offset_pos;
		float max_y = prent_object.transform.localScale.y;
		GameObject prev = prent_object;
		if(num_point.Count > 0)
		{
			foreach(GameObject go in num_point)
			{
				// Each step is half the previous sprite's drawn width plus half this one's, so
				// neighbors meet edge to edge.
				offset_pos.x += _GetNextPos(prev,go);
				go.transform.localPosition = offset_pos;
				prev = go;

				if(max_y < go.transform.localScale.y)
				{
					max_y = go.transform.localScale.y;
				}
			}
		}
		// Example for hp with a sign 20 wide and digits 30 wide, value -35: x runs 25 then 55,
		// half is 27.5, so the sign lands at -27.5 and the "5" at 27.5, centred on zero.
		float half_offset_x = offset_pos.x*0.5f;
		max_y /= 2.0f;
		max_y += 20;
		offset_pos = prent_object.transform.localPosition;
		offset_pos.x -= half_offset_x;
		offset_pos.y -= max_y;
		prent_object.transform.localPosition = offset_pos;

		if(num_point.Count > 0)
		{
			foreach(GameObject go in num_point)
			{
				offset_pos = go.transform.localPosition;
				offset_pos.x -= half_offset_x;
				offset_pos.y -= max_y;
				go.transform.localPosition = offset_pos;
			}
		}
	}
	
	private float _GetNextPos(GameObject go_left, GameObject go_right)
	{
		return _GetSpriteLocaleSize(go_left).x*0.5f + _GetSpriteLocaleSize(go_right).x*0.5f;
	}
	
	private Vector2 _GetSpriteLocaleSize(GameObject go_comp)
	{
		Vector2 retSize = go_comp.GetComponent<UISprite>().relativeSize;
		
		retSize.x *= go_comp.transform.localScale.x;
		retSize.y *= go_comp.transform.localScale.y;
		
		return retSize;
	}
	
	private GameObject CreateNumberObject(GameObject go_parent, string str_val)
	{
		GameObject number_object = (GameObject)new GameObject();
		go_parent.AddChild(number_object);
		UISprite user_sprite = number_object.AddComponent<UISprite>();
		AppTools.ChangeUISpriteAtlas( user_sprite, "Gstar/UI/ui_battle_1" , GetStringSprite(str_val) );
		user_sprite.MakePixelPerfect();

		number_object.name = "spr_number_"+str_val;
		
		return number_object;
	}
	
	private string GetStringSprite(string str_val)
	{
		// Names take the form color_part, e.g. "red_minus", "green_ap" or "white_number_0".
		string return_value = color_type_now.ToString()+"_";
		if(str_val.CompareTo("ap") == 0)
		{
			return_value += "ap";
		}
		else if(str_val.CompareTo("hp") == 0)
		{
			return_value += "hp";
		}
		else if(str_val.CompareTo("dp") == 0)
		{
			return_value += "dp";
		}
		else if(str_val.CompareTo("+") == 0)
		{
			return_value += "plus";
		}
		else if(str_val.CompareTo("-") == 0)
		{
			return_value += "minus";
		}
		else
		{
			return_value += "number_"+str_val;
		}
		
		return return_value;
	}
}
