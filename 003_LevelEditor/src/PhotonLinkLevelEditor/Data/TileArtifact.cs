/*
 * Maps integer artifact IDs to editor game objects, and steps an ID to the next variant in its
 * family. IDs are grouped by hundreds: exits, light sources, cores, reflectors, splitters,
 * filters, shifters, switches and walls. Within each group, the last digits encode a rotation, a
 * colour or a number. InstantiateArtifact clones a prefab from the shared EditorAssetData
 * singleton and then sets its rotation, tint, texture or label text. GetAlternateId returns the
 * next ID in the same group and wraps around at the end. Every ID it can return has a case in
 * InstantiateArtifact, so the two methods can be chained.
 */
using UnityEngine;
using System;

namespace PhotonLinkLevelEditor.Data {
    /// <summary>
    /// Holds only constants and static methods, so the type is used without ever creating an
    /// instance. New IDs need a case in both switches; otherwise InstantiateArtifact returns null
    /// and GetAlternateId returns NORMAL_TILE for them.
    /// </summary>
    class TileArtifact {
		public const int NORMAL_TILE = -1; //a floor tile is no artifact, even if it has some stuff on it.
		/// <summary>
		/// Neither method has a case for this value: InstantiateArtifact returns null for it and
		/// GetAlternateId turns it into NORMAL_TILE.
		/// </summary>
		public const int MISSING_TILE = -100; //an artifact we know nothing about

        /// <summary>
        /// The only ID in its group; GetAlternateId maps it to itself.
        /// </summary>
        public const int LIGHT_EXIT = 1;

        /// <summary>
        /// The last digit times 90 gives the Y rotation in degrees that InstantiateArtifact
        /// applies, e.g. 102 gives 2 × 90 = 180.
        /// </summary>
        public const int LIGHT_SOURCE_0 = 100;
		public const int LIGHT_SOURCE_90 = 101;
		public const int LIGHT_SOURCE_180 = 102;
		public const int LIGHT_SOURCE_270 = 103;

		/// <summary>
		/// Plain 200 is white, and 201 to 206 run red, orange, yellow, green, blue, violet. Filters
		/// use the same colour order in their last digit, and switches use it in their tens digit.
		/// </summary>
		public const int LIGHT_CORE = 200;
		public const int LIGHT_CORE_RED = 201;
		public const int LIGHT_CORE_ORANGE = 202;
		public const int LIGHT_CORE_YELLOW = 203;
		public const int LIGHT_CORE_GREEN = 204;
		public const int LIGHT_CORE_BLUE = 205;
		public const int LIGHT_CORE_VIOLET = 206;

		/// <summary>
		/// Computed once when the type is first used, as the midpoint between Unity's red and
		/// yellow. It is a static field rather than a constant, so it can be reassigned, and cores
		/// and switches created later would pick up the new value.
		/// </summary>
		public static Color COLOR_ORANGE = Color.Lerp(Color.red, Color.yellow, 0.5f);
	
		/// <summary>
		/// Same rotation scheme as the light sources: the last digit times 90 is the Y angle, e.g.
		/// 303 gives 270 degrees.
		/// </summary>
		public const int RELECTOR_0 = 300;
		public const int RELECTOR_90 = 301;
		public const int RELECTOR_180 = 302;
		public const int RELECTOR_270 = 303;
	
		/// <summary>
		/// Same rotation scheme again, e.g. 401 is rotated 90 degrees about Y.
		/// </summary>
		public const int SPLITTER_0 = 400;
		public const int SPLITTER_90 = 401;
		public const int SPLITTER_180 = 402;
		public const int SPLITTER_270 = 403;

		/// <summary>
		/// There is no 500. The ID minus 501 is the index into
		/// EditorAssetData.Instance.filterTextures, e.g. FILTER_GREEN 504 uses texture 3.
		/// </summary>
		public const int FILTER_RED = 501;
		public const int FILTER_ORANGE = 502;
		public const int FILTER_YELLOW = 503;
		public const int FILTER_GREEN = 504;
		public const int FILTER_BLUE = 505;
		public const int FILTER_VIOLET = 506;

		/// <summary>
		/// A two-state pair that differs only in the label text InstantiateArtifact writes.
		/// </summary>
		public const int SHIFTER_UP = 600;
		public const int SHIFTER_DOWN = 601;

		/// <summary>
		/// Switch IDs read as 7, then a colour digit, then a number digit. The colour digit runs 0
		/// white to 6 violet, and the number digit 1 to 5 indexes switchNames. For example, 743 is
		/// a green switch labelled with switchNames[3].
		/// </summary>
		public const int SWITCH_WHITE_1 = 701;
		public const int SWITCH_WHITE_2 = 702;
		public const int SWITCH_WHITE_3 = 703;
		public const int SWITCH_WHITE_4 = 704;
		public const int SWITCH_WHITE_5 = 705;
		public const int SWITCH_RED_1 = 711;
		public const int SWITCH_RED_2 = 712;
		public const int SWITCH_RED_3 = 713;
		public const int SWITCH_RED_4 = 714;
		public const int SWITCH_RED_5 = 715;
		public const int SWITCH_ORANGE_1 = 721;
		public const int SWITCH_ORANGE_2 = 722;
		public const int SWITCH_ORANGE_3 = 723;
		public const int SWITCH_ORANGE_4 = 724;
		public const int SWITCH_ORANGE_5 = 725;
		public const int SWITCH_YELLOW_1 = 731;
		public const int SWITCH_YELLOW_2 = 732;
		public const int SWITCH_YELLOW_3 = 733;
		public const int SWITCH_YELLOW_4 = 734;
		public const int SWITCH_YELLOW_5 = 735;
		public const int SWITCH_GREEN_1 = 741;
		public const int SWITCH_GREEN_2 = 742;
		public const int SWITCH_GREEN_3 = 743;
		public const int SWITCH_GREEN_4 = 744;
		public const int SWITCH_GREEN_5 = 745;
		public const int SWITCH_BLUE_1 = 751;
		public const int SWITCH_BLUE_2 = 752;
		public const int SWITCH_BLUE_3 = 753;
		public const int SWITCH_BLUE_4 = 754;
		public const int SWITCH_BLUE_5 = 755;
		public const int SWITCH_VIOLET_1 = 761;
		public const int SWITCH_VIOLET_2 = 762;
		public const int SWITCH_VIOLET_3 = 763;
		public const int SWITCH_VIOLET_4 = 764;
		public const int SWITCH_VIOLET_5 = 765;

		/// <summary>
		/// Wall IDs are 800 plus n, and the label uses switchNames[n]. So wall 3 shows the same
		/// name as every switch ending in 3, and bare 800 is the only ID that reads switchNames[0].
		/// </summary>
		public const int LIGHT_WALL = 800;
		public const int LIGHT_WALL_1 = 801;
		public const int LIGHT_WALL_2 = 802;
		public const int LIGHT_WALL_3 = 803;
		public const int LIGHT_WALL_4 = 804;
		public const int LIGHT_WALL_5 = 805;


		//convert an artifact ID into an instantiated game object
		public static GameObject InstantiateArtifact(int artifactType) {
			// Starts as null and stays null when no case matches, because the switch has no
			// default. NORMAL_TILE, MISSING_TILE and any unlisted value therefore return null, and
			// callers must check for it.
			GameObject artifact = null;
			switch (artifactType) {
			case LIGHT_EXIT:
				// The exit prefab is used as cloned, with no rotation, colour or label applied.
				artifact = UnityEngine.Object.Instantiate(EditorAssetData.Instance.editorLightExit);
				break;

			case LIGHT_SOURCE_0:
				artifact = UnityEngine.Object.Instantiate(EditorAssetData.Instance.editorLightSource);
				// Assigning eulerAngles replaces the clone's whole rotation with a pure Y-axis
				// turn. Any X or Z tilt on the prefab is lost, even for the 0-degree variant.
				artifact.transform.eulerAngles = new Vector3(0f, 0f, 0f);
				break;
			case LIGHT_SOURCE_90:
				artifact = UnityEngine.Object.Instantiate(EditorAssetData.Instance.editorLightSource);
				artifact.transform.eulerAngles = new Vector3(0f, 90f, 0f);
				break;
			case LIGHT_SOURCE_180:
				artifact = UnityEngine.Object.Instantiate(EditorAssetData.Instance.editorLightSource);
				artifact.transform.eulerAngles = new Vector3(0f, 180f, 0f);
				break;
			case LIGHT_SOURCE_270:
				artifact = UnityEngine.Object.Instantiate(EditorAssetData.Instance.editorLightSource);
				artifact.transform.eulerAngles = new Vector3(0f, 270f, 0f);
				break;

			case LIGHT_CORE:
				artifact = UnityEngine.Object.Instantiate(EditorAssetData.Instance.editorLightCore);
				// Renderer.material gives this clone its own material copy, so the tint does not
				// spread to other cores that share the prefab's material. The prefab needs a
				// Renderer on its root object; if GetComponent finds none, the assignment throws.
				artifact.GetComponent<Renderer>().material.color = Color.white;
				break;
			case LIGHT_CORE_RED:
				artifact = UnityEngine.Object.Instantiate(EditorAssetData.Instance.editorLightCore);
				artifact.GetComponent<Renderer>().material.color = Color.red;
				break;
			case LIGHT_CORE_ORANGE:
				artifact = UnityEngine.Object.Instantiate(EditorAssetData.Instance.editorLightCore);
				// Uses the shared COLOR_ORANGE field, because Unity has no built-in orange.
				artifact.GetComponent<Renderer>().material.color = COLOR_ORANGE;
				break;
			case LIGHT_CORE_YELLOW:
				artifact = UnityEngine.Object.Instantiate(EditorAssetData.Instance.editorLightCore);
				artifact.GetComponent<Renderer>().material.color = Color.yellow;
				break;
			case LIGHT_CORE_GREEN:
				artifact = UnityEngine.Object.Instantiate(EditorAssetData.Instance.editorLightCore);
				artifact.GetComponent<Renderer>().material.color = Color.green;
				break;
			case LIGHT_CORE_BLUE:
				artifact = UnityEngine.Object.Instantiate(EditorAssetData.Instance.editorLightCore);
				artifact.GetComponent<Renderer>().material.color = Color.blue;
				break;
			case LIGHT_CORE_VIOLET:
				artifact = UnityEngine.Object.Instantiate(EditorAssetData.Instance.editorLightCore);
				// Violet is shown with Unity's magenta, both here and for violet switches.
				artifact.GetComponent<Renderer>().material.color = Color.magenta;
				break;

			case RELECTOR_0:
				// Reflectors repeat the light-source scheme: one prefab, with the ID choosing a Y
				// angle of 0, 90, 180 or 270.
				artifact = UnityEngine.Object.Instantiate(EditorAssetData.Instance.editorReflector);
				artifact.transform.eulerAngles = new Vector3(0f, 0f, 0f);
				break;
			case RELECTOR_90:
				artifact = UnityEngine.Object.Instantiate(EditorAssetData.Instance.editorReflector);
				artifact.transform.eulerAngles = new Vector3(0f, 90f, 0f);
				break;
			case RELECTOR_180:
				artifact = UnityEngine.Object.Instantiate(EditorAssetData.Instance.editorReflector);
				artifact.transform.eulerAngles = new Vector3(0f, 180f, 0f);
				break;
			case RELECTOR_270:
				artifact = UnityEngine.Object.Instantiate(EditorAssetData.Instance.editorReflector);
				artifact.transform.eulerAngles = new Vector3(0f, 270f, 0f);
				break;

			case SPLITTER_0:
				// Splitters are built exactly like reflectors, only from the splitter prefab.
				artifact = UnityEngine.Object.Instantiate(EditorAssetData.Instance.editorSplitter);
				artifact.transform.eulerAngles = new Vector3(0f, 0f, 0f);
				break;
			case SPLITTER_90:
				artifact = UnityEngine.Object.Instantiate(EditorAssetData.Instance.editorSplitter);
				artifact.transform.eulerAngles = new Vector3(0f, 90f, 0f);
				break;
			case SPLITTER_180:
				artifact = UnityEngine.Object.Instantiate(EditorAssetData.Instance.editorSplitter);
				artifact.transform.eulerAngles = new Vector3(0f, 180f, 0f);
				break;
			case SPLITTER_270:
				artifact = UnityEngine.Object.Instantiate(EditorAssetData.Instance.editorSplitter);
				artifact.transform.eulerAngles = new Vector3(0f, 270f, 0f);
				break;

			case FILTER_RED:
				artifact = UnityEngine.Object.Instantiate(EditorAssetData.Instance.editorFilter);
				// Filters are told apart by texture rather than tint, so filterTextures must hold
				// at least six entries (indexes 0 to 5), or the violet case throws when indexing.
				artifact.GetComponent<Renderer>().material.mainTexture = EditorAssetData.Instance.filterTextures[0];
				break;
			case FILTER_ORANGE:
				artifact = UnityEngine.Object.Instantiate(EditorAssetData.Instance.editorFilter);
				artifact.GetComponent<Renderer>().material.mainTexture = EditorAssetData.Instance.filterTextures[1];
				break;
			case FILTER_YELLOW:
				artifact = UnityEngine.Object.Instantiate(EditorAssetData.Instance.editorFilter);
				artifact.GetComponent<Renderer>().material.mainTexture = EditorAssetData.Instance.filterTextures[2];
				break;
			case FILTER_GREEN:
				artifact = UnityEngine.Object.Instantiate(EditorAssetData.Instance.editorFilter);
				artifact.GetComponent<Renderer>().material.mainTexture = EditorAssetData.Instance.filterTextures[3];
				break;
			case FILTER_BLUE:
				artifact = UnityEngine.Object.Instantiate(EditorAssetData.Instance.editorFilter);
				artifact.GetComponent<Renderer>().material.mainTexture = EditorAssetData.Instance.filterTextures[4];
				break;
			case FILTER_VIOLET:
				artifact = UnityEngine.Object.Instantiate(EditorAssetData.Instance.editorFilter);
				artifact.GetComponent<Renderer>().material.mainTexture = EditorAssetData.Instance.filterTextures[5];
				break;

			case SHIFTER_UP:
				artifact = UnityEngine.Object.Instantiate(EditorAssetData.Instance.editorShifter);
				// Only the label changes between the two shifters. The prefab needs a TextMesh on
				// itself or on a child; if GetComponentInChildren finds none, the assignment
				// throws.
				artifact.GetComponentInChildren<TextMesh>().text = "shifter UP\n(touch)";
				break;
			case SHIFTER_DOWN:
				artifact = UnityEngine.Object.Instantiate(EditorAssetData.Instance.editorShifter);
				artifact.GetComponentInChildren<TextMesh>().text = "shifter DOWN\n(touch)";
				break;

			case SWITCH_WHITE_1:
				artifact = UnityEngine.Object.Instantiate(EditorAssetData.Instance.editorSwitch);
				artifact.GetComponent<Renderer>().material.color = Color.white;
				// Each switch case sets two things: the tint comes from the ID's colour digit, and
				// the label from its number digit. Switches read switchNames[1] to [5], so that
				// array needs at least six entries.
				artifact.GetComponentInChildren<TextMesh>().text = "switch\n" + EditorAssetData.Instance.switchNames[1];
				break;
			case SWITCH_WHITE_2:
				artifact = UnityEngine.Object.Instantiate(EditorAssetData.Instance.editorSwitch);
				artifact.GetComponent<Renderer>().material.color = Color.white;
				artifact.GetComponentInChildren<TextMesh>().text = "switch\n" + EditorAssetData.Instance.switchNames[2];
				break;
			case SWITCH_WHITE_3:
				artifact = UnityEngine.Object.Instantiate(EditorAssetData.Instance.editorSwitch);
				artifact.GetComponent<Renderer>().material.color = Color.white;
				artifact.GetComponentInChildren<TextMesh>().text = "switch\n" + EditorAssetData.Instance.switchNames[3];
				break;
			case SWITCH_WHITE_4:
				artifact = UnityEngine.Object.Instantiate(EditorAssetData.Instance.editorSwitch);
				artifact.GetComponent<Renderer>().material.color = Color.white;
				artifact.GetComponentInChildren<TextMesh>().text = "switch\n" + EditorAssetData.Instance.switchNames[4];
				break;
			case SWITCH_WHITE_5:
				artifact = UnityEngine.Object.Instantiate(EditorAssetData.Instance.editorSwitch);
				artifact.GetComponent<Renderer>().material.color = Color.white;
				artifact.GetComponentInChildren<TextMesh>().text = "switch\n" + EditorAssetData.Instance.switchNames[5];
				break;
			case SWITCH_RED_1:
				artifact = UnityEngine.Object.Instantiate(EditorAssetData.Instance.editorSwitch);
				artifact.GetComponent<Renderer>().material.color = Color.red;
				artifact.GetComponentInChildren<TextMesh>().text = "switch\n" + EditorAssetData.Instance.switchNames[1];
				break;
			case SWITCH_RED_2:
				artifact = UnityEngine.Object.Instantiate(EditorAssetData.Instance.editorSwitch);
				artifact.GetComponent<Renderer>().material.color = Color.red;
				artifact.GetComponentInChildren<TextMesh>().text = "switch\n" + EditorAssetData.Instance.switchNames[2];
				break;
			case SWITCH_RED_3:
				artifact = UnityEngine.Object.Instantiate(EditorAssetData.Instance.editorSwitch);
				artifact.GetComponent<Renderer>().material.color = Color.red;
				artifact.GetComponentInChildren<TextMesh>().text = "switch\n" + EditorAssetData.Instance.switchNames[3];
				break;
			case SWITCH_RED_4:
				artifact = UnityEngine.Object.Instantiate(EditorAssetData.Instance.editorSwitch);
				artifact.GetComponent<Renderer>().material.color = Color.red;
				artifact.GetComponentInChildren<TextMesh>().text = "switch\n" + EditorAssetData.Instance.switchNames[4];
				break;
			case SWITCH_RED_5:
				artifact = UnityEngine.Object.Instantiate(EditorAssetData.Instance.editorSwitch);
				artifact.GetComponent<Renderer>().material.color = Color.red;
				artifact.GetComponentInChildren<TextMesh>().text = "switch\n" + EditorAssetData.Instance.switchNames[5];
				break;
			case SWITCH_ORANGE_1:
				artifact = UnityEngine.Object.Instantiate(EditorAssetData.Instance.editorSwitch);
				// Orange switches use the same computed COLOR_ORANGE as orange cores.
				artifact.GetComponent<Renderer>().material.color = COLOR_ORANGE;
				artifact.GetComponentInChildren<TextMesh>().text = "switch\n" + EditorAssetData.Instance.switchNames[1];
				break;
			case SWITCH_ORANGE_2:
				artifact = UnityEngine.Object.Instantiate(EditorAssetData.Instance.editorSwitch);
				artifact.GetComponent<Renderer>().material.color = COLOR_ORANGE;
				artifact.GetComponentInChildren<TextMesh>().text = "switch\n" + EditorAssetData.Instance.switchNames[2];
				break;
			case SWITCH_ORANGE_3:
				artifact = UnityEngine.Object.Instantiate(EditorAssetData.Instance.editorSwitch);
				artifact.GetComponent<Renderer>().material.color = COLOR_ORANGE;
				artifact.GetComponentInChildren<TextMesh>().text = "switch\n" + EditorAssetData.Instance.switchNames[3];
				break;
			case SWITCH_ORANGE_4:
				artifact = UnityEngine.Object.Instantiate(EditorAssetData.Instance.editorSwitch);
				artifact.GetComponent<Renderer>().material.color = COLOR_ORANGE;
				artifact.GetComponentInChildren<TextMesh>().text = "switch\n" + EditorAssetData.Instance.switchNames[4];
				break;
			case SWITCH_ORANGE_5:
				artifact = UnityEngine.Object.Instantiate(EditorAssetData.Instance.editorSwitch);
				artifact.GetComponent<Renderer>().material.color = COLOR_ORANGE;
				artifact.GetComponentInChildren<TextMesh>().text = "switch\n" + EditorAssetData.Instance.switchNames[5];
				break;
			case SWITCH_YELLOW_1:
				artifact = UnityEngine.Object.Instantiate(EditorAssetData.Instance.editorSwitch);
				artifact.GetComponent<Renderer>().material.color = Color.yellow;
				artifact.GetComponentInChildren<TextMesh>().text = "switch\n" + EditorAssetData.Instance.switchNames[1];
				break;
			case SWITCH_YELLOW_2:
				artifact = UnityEngine.Object.Instantiate(EditorAssetData.Instance.editorSwitch);
				artifact.GetComponent<Renderer>().material.color = Color.yellow;
				artifact.GetComponentInChildren<TextMesh>().text = "switch\n" + EditorAssetData.Instance.switchNames[2];
				break;
			case SWITCH_YELLOW_3:
				artifact = UnityEngine.Object.Instantiate(EditorAssetData.Instance.editorSwitch);
				artifact.GetComponent<Renderer>().material.color = Color.yellow;
				artifact.GetComponentInChildren<TextMesh>().text = "switch\n" + EditorAssetData.Instance.switchNames[3];
				break;
			case SWITCH_YELLOW_4:
				artifact = UnityEngine.Object.Instantiate(EditorAssetData.Instance.editorSwitch);
				artifact.GetComponent<Renderer>().material.color = Color.yellow;
				artifact.GetComponentInChildren<TextMesh>().text = "switch\n" + EditorAssetData.Instance.switchNames[4];
				break;
			case SWITCH_YELLOW_5:
				artifact = UnityEngine.Object.Instantiate(EditorAssetData.Instance.editorSwitch);
				artifact.GetComponent<Renderer>().material.color = Color.yellow;
				artifact.GetComponentInChildren<TextMesh>().text = "switch\n" + EditorAssetData.Instance.switchNames[5];
				break;
			case SWITCH_GREEN_1:
				artifact = UnityEngine.Object.Instantiate(EditorAssetData.Instance.editorSwitch);
				artifact.GetComponent<Renderer>().material.color = Color.green;
				artifact.GetComponentInChildren<TextMesh>().text = "switch\n" + EditorAssetData.Instance.switchNames[1];
				break;
			case SWITCH_GREEN_2:
				artifact = UnityEngine.Object.Instantiate(EditorAssetData.Instance.editorSwitch);
				artifact.GetComponent<Renderer>().material.color = Color.green;
				artifact.GetComponentInChildren<TextMesh>().text = "switch\n" + EditorAssetData.Instance.switchNames[2];
				break;
			case SWITCH_GREEN_3:
				artifact = UnityEngine.Object.Instantiate(EditorAssetData.Instance.editorSwitch);
				artifact.GetComponent<Renderer>().material.color = Color.green;
				artifact.GetComponentInChildren<TextMesh>().text = "switch\n" + EditorAssetData.Instance.switchNames[3];
				break;
			case SWITCH_GREEN_4:
				artifact = UnityEngine.Object.Instantiate(EditorAssetData.Instance.editorSwitch);
				artifact.GetComponent<Renderer>().material.color = Color.green;
				artifact.GetComponentInChildren<TextMesh>().text = "switch\n" + EditorAssetData.Instance.switchNames[4];
				break;
			case SWITCH_GREEN_5:
				artifact = UnityEngine.Object.Instantiate(EditorAssetData.Instance.editorSwitch);
				artifact.GetComponent<Renderer>().material.color = Color.green;
				artifact.GetComponentInChildren<TextMesh>().text = "switch\n" + EditorAssetData.Instance.switchNames[5];
				break;
			case SWITCH_BLUE_1:
				artifact = UnityEngine.Object.Instantiate(EditorAssetData.Instance.editorSwitch);
				artifact.GetComponent<Renderer>().material.color = Color.blue;
				artifact.GetComponentInChildren<TextMesh>().text = "switch\n" + EditorAssetData.Instance.switchNames[1];
				break;
			case SWITCH_BLUE_2:
				artifact = UnityEngine.Object.Instantiate(EditorAssetData.Instance.editorSwitch);
				artifact.GetComponent<Renderer>().material.color = Color.blue;
				artifact.GetComponentInChildren<TextMesh>().text = "switch\n" + EditorAssetData.Instance.switchNames[2];
				break;
			case SWITCH_BLUE_3:
				artifact = UnityEngine.Object.Instantiate(EditorAssetData.Instance.editorSwitch);
				artifact.GetComponent<Renderer>().material.color = Color.blue;
				artifact.GetComponentInChildren<TextMesh>().text = "switch\n" + EditorAssetData.Instance.switchNames[3];
				break;
			case SWITCH_BLUE_4:
				artifact = UnityEngine.Object.Instantiate(EditorAssetData.Instance.editorSwitch);
				artifact.GetComponent<Renderer>().material.color = Color.blue;
				artifact.GetComponentInChildren<TextMesh>().text = "switch\n" + EditorAssetData.Instance.switchNames[4];
				break;
			case SWITCH_BLUE_5:
				artifact = UnityEngine.Object.Instantiate(EditorAssetData.Instance.editorSwitch);
				artifact.GetComponent<Renderer>().material.color = Color.blue;
				artifact.GetComponentInChildren<TextMesh>().text = "switch\n" + EditorAssetData.Instance.switchNames[5];
				break;
			case SWITCH_VIOLET_1:
				artifact = UnityEngine.Object.Instantiate(EditorAssetData.Instance.editorSwitch);
				// Violet switches are tinted magenta, as violet cores are.
				artifact.GetComponent<Renderer>().material.color = Color.magenta;
				artifact.GetComponentInChildren<TextMesh>().text = "switch\n" + EditorAssetData.Instance.switchNames[1];
				break;
			case SWITCH_VIOLET_2:
				artifact = UnityEngine.Object.Instantiate(EditorAssetData.Instance.editorSwitch);
				artifact.GetComponent<Renderer>().material.color = Color.magenta;
				artifact.GetComponentInChildren<TextMesh>().text = "switch\n" + EditorAssetData.Instance.switchNames[2];
				break;
			case SWITCH_VIOLET_3:
				artifact = UnityEngine.Object.Instantiate(EditorAssetData.Instance.editorSwitch);
				artifact.GetComponent<Renderer>().material.color = Color.magenta;
				artifact.GetComponentInChildren<TextMesh>().text = "switch\n" + EditorAssetData.Instance.switchNames[3];
				break;
			case SWITCH_VIOLET_4:
				artifact = UnityEngine.Object.Instantiate(EditorAssetData.Instance.editorSwitch);
				artifact.GetComponent<Renderer>().material.color = Color.magenta;
				artifact.GetComponentInChildren<TextMesh>().text = "switch\n" + EditorAssetData.Instance.switchNames[4];
				break;
			case SWITCH_VIOLET_5:
				artifact = UnityEngine.Object.Instantiate(EditorAssetData.Instance.editorSwitch);
				artifact.GetComponent<Renderer>().material.color = Color.magenta;
				artifact.GetComponentInChildren<TextMesh>().text = "switch\n" + EditorAssetData.Instance.switchNames[5];
				break;

			case LIGHT_WALL:
				artifact = UnityEngine.Object.Instantiate(EditorAssetData.Instance.editorWall);
				// The bare wall is the one place index 0 of switchNames is read, and it has no
				// colour tint; walls differ only by label.
				artifact.GetComponentInChildren<TextMesh>().text = "wall\n" + EditorAssetData.Instance.switchNames[0];
				break;
			case LIGHT_WALL_1:
				artifact = UnityEngine.Object.Instantiate(EditorAssetData.Instance.editorWall);
				artifact.GetComponentInChildren<TextMesh>().text = "wall\n" + EditorAssetData.Instance.switchNames[1];
				break;
			case LIGHT_WALL_2:
				artifact = UnityEngine.Object.Instantiate(EditorAssetData.Instance.editorWall);
				artifact.GetComponentInChildren<TextMesh>().text = "wall\n" + EditorAssetData.Instance.switchNames[2];
				break;
			case LIGHT_WALL_3:
				artifact = UnityEngine.Object.Instantiate(EditorAssetData.Instance.editorWall);
				artifact.GetComponentInChildren<TextMesh>().text = "wall\n" + EditorAssetData.Instance.switchNames[3];
				break;
			case LIGHT_WALL_4:
				artifact = UnityEngine.Object.Instantiate(EditorAssetData.Instance.editorWall);
				artifact.GetComponentInChildren<TextMesh>().text = "wall\n" + EditorAssetData.Instance.switchNames[4];
				break;
			case LIGHT_WALL_5:
				artifact = UnityEngine.Object.Instantiate(EditorAssetData.Instance.editorWall);
				artifact.GetComponentInChildren<TextMesh>().text = "wall\n" + EditorAssetData.Instance.switchNames[5];
				break;
			}
			// The result is a new scene object, or null for an ID with no case. Placing it and
			// destroying it later are up to the caller.
			return artifact;
		}


		//what is the type of the tile if the another of the two colors / 0-4-colors is used
		public static int GetAlternateId(int artifactType) {
			// Returns the next variant in the same group and wraps from the last back to the
			// first. Repeated calls step through the whole group: 4 rotations for sources,
			// reflectors and splitters; 7 cores; 6 filters; 2 shifters; 5 numbers per switch
			// colour; 6 walls.
			switch (artifactType) {
			case LIGHT_EXIT:
				// A group of one, so the cycle has length 1.
				return LIGHT_EXIT;
	
			case LIGHT_SOURCE_0:
				// Each step adds 90 degrees, and 270 wraps back to 0, e.g. 103 leads to 100.
				return LIGHT_SOURCE_90;
			case LIGHT_SOURCE_90:
				return LIGHT_SOURCE_180;
			case LIGHT_SOURCE_180:
				return LIGHT_SOURCE_270;
			case LIGHT_SOURCE_270:
				return LIGHT_SOURCE_0;

			case LIGHT_CORE:
				// White leads into the six colours, and violet returns to white, so cores cycle
				// through all seven IDs.
				return LIGHT_CORE_RED;
			case LIGHT_CORE_RED:
				return LIGHT_CORE_ORANGE;
			case LIGHT_CORE_ORANGE:
				return LIGHT_CORE_YELLOW;
			case LIGHT_CORE_YELLOW:
				return LIGHT_CORE_GREEN;
			case LIGHT_CORE_GREEN:
				return LIGHT_CORE_BLUE;
			case LIGHT_CORE_BLUE:
				return LIGHT_CORE_VIOLET;
			case LIGHT_CORE_VIOLET:
				return LIGHT_CORE;

			case RELECTOR_0:
				return RELECTOR_90;
			case RELECTOR_90:
				return RELECTOR_180;
			case RELECTOR_180:
				return RELECTOR_270;
			case RELECTOR_270:
				return RELECTOR_0;

			case SPLITTER_0:
				return SPLITTER_90;
			case SPLITTER_90:
				return SPLITTER_180;
			case SPLITTER_180:
				return SPLITTER_270;
			case SPLITTER_270:
				return SPLITTER_0;

			case FILTER_RED:
				// Filters have no white member, so violet wraps straight to red, giving a six-step
				// cycle.
				return FILTER_ORANGE;
			case FILTER_ORANGE:
				return FILTER_YELLOW;
			case FILTER_YELLOW:
				return FILTER_GREEN;
			case FILTER_GREEN:
				return FILTER_BLUE;
			case FILTER_BLUE:
				return FILTER_VIOLET;
			case FILTER_VIOLET:
				return FILTER_RED;
	
			case SHIFTER_UP:
				// Two entries pointing at each other, so every call flips between up and down.
				return SHIFTER_DOWN;
			case SHIFTER_DOWN:
				return SHIFTER_UP;

			case SWITCH_WHITE_1:
				// Only the number digit advances, and 5 wraps to 1; the colour never changes here,
				// e.g. 705 leads to 701.
				return SWITCH_WHITE_2;
			case SWITCH_WHITE_2:
				return SWITCH_WHITE_3;
			case SWITCH_WHITE_3:
				return SWITCH_WHITE_4;
			case SWITCH_WHITE_4:
				return SWITCH_WHITE_5;
			case SWITCH_WHITE_5:
				return SWITCH_WHITE_1;

			case SWITCH_RED_1:
				return SWITCH_RED_2;
			case SWITCH_RED_2:
				return SWITCH_RED_3;
			case SWITCH_RED_3:
				return SWITCH_RED_4;
			case SWITCH_RED_4:
				return SWITCH_RED_5;
			case SWITCH_RED_5:
				return SWITCH_RED_1;

			// Yellow cases are listed before orange here, but each colour still cycles only within
			// itself; case order has no effect in a switch.
			case SWITCH_YELLOW_1:
				return SWITCH_YELLOW_2;
			case SWITCH_YELLOW_2:
				return SWITCH_YELLOW_3;
			case SWITCH_YELLOW_3:
				return SWITCH_YELLOW_4;
			case SWITCH_YELLOW_4:
				return SWITCH_YELLOW_5;
			case SWITCH_YELLOW_5:
				return SWITCH_YELLOW_1;

			case SWITCH_ORANGE_1:
				return SWITCH_ORANGE_2;
			case SWITCH_ORANGE_2:
				return SWITCH_ORANGE_3;
			case SWITCH_ORANGE_3:
				return SWITCH_ORANGE_4;
			case SWITCH_ORANGE_4:
				return SWITCH_ORANGE_5;
			case SWITCH_ORANGE_5:
				return SWITCH_ORANGE_1;

			case SWITCH_GREEN_1:
				return SWITCH_GREEN_2;
			case SWITCH_GREEN_2:
				return SWITCH_GREEN_3;
			case SWITCH_GREEN_3:
				return SWITCH_GREEN_4;
			case SWITCH_GREEN_4:
				return SWITCH_GREEN_5;
			case SWITCH_GREEN_5:
				return SWITCH_GREEN_1;

			case SWITCH_BLUE_1:
				return SWITCH_BLUE_2;
			case SWITCH_BLUE_2:
				return SWITCH_BLUE_3;
			case SWITCH_BLUE_3:
				return SWITCH_BLUE_4;
			case SWITCH_BLUE_4:
				return SWITCH_BLUE_5;
			case SWITCH_BLUE_5:
				return SWITCH_BLUE_1;
		
			case SWITCH_VIOLET_1:
				return SWITCH_VIOLET_2;
			case SWITCH_VIOLET_2:
				return SWITCH_VIOLET_3;
			case SWITCH_VIOLET_3:
				return SWITCH_VIOLET_4;
			case SWITCH_VIOLET_4:
				return SWITCH_VIOLET_5;
			case SWITCH_VIOLET_5:
				return SWITCH_VIOLET_1;

			case LIGHT_WALL:
				// The bare wall is part of the cycle, so 805 returns to 800 and walls step through
				// six IDs.
				return LIGHT_WALL_1;
			case LIGHT_WALL_1:
				return LIGHT_WALL_2;
			case LIGHT_WALL_2:
				return LIGHT_WALL_3;
			case LIGHT_WALL_3:
				return LIGHT_WALL_4;
			case LIGHT_WALL_4:
				return LIGHT_WALL_5;
			case LIGHT_WALL_5:
				return LIGHT_WALL;
			}
			// Reached for NORMAL_TILE, MISSING_TILE and any unlisted ID. A MISSING_TILE passed in
			// therefore comes back as NORMAL_TILE, and InstantiateArtifact would then give null
			// for it.
			return NORMAL_TILE;
		}
    }
}
