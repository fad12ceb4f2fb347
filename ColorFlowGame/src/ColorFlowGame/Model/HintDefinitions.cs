/*
 * Holds the in-game hint texts as one shared, read-only-by-use lookup that the rest of the program
 * indexes by pack number, then by level position, then by hint position. The single static field
 * is filled by a nested collection initializer, so all data exists as soon as the class is first
 * accessed and no method builds or changes it here. Each Hint is created from one string only.
 * Callers reach a level's hints with two lookups, a dictionary key followed by a zero-based list
 * index. They get back the list of that level's hints in the order they are written.
 */
using System.Collections.Generic;

namespace ColorFlowGame.Model {
	/// <summary>
	/// Static holder for the hint texts, grouped by level pack and then by level. Nothing here is
	/// computed; every value is written out in the initializer below. The data is built once, when
	/// the class is first touched.
	/// </summary>
	public static class HintDefinitions {

		/// <summary>
		/// Keys are the pack numbers 1 and 2. Each value is a list whose zero-based index is the
		/// level within that pack, and each inner list holds that level's hints in written order,
		/// from one to six entries. For example, Hints[1][0] has a single hint, and Hints[2][4] has
		/// four, starting with saving red near blue. A missing pack key makes the indexer throw
		/// KeyNotFoundException, and a level index past the end throws ArgumentOutOfRangeException.
		/// Levels with identical text, such as pack 1 indexes 1 and 2, still get separate Hint
		/// objects.
		/// </summary>
		public static Dictionary<int, List<List<Hint>>> Hints = new Dictionary<int, List<List<Hint>>>{
			{1, new List<List<Hint>>{
					new List<Hint> {
						// Pack 1, level index 0. This is the only hint for that level, and it
						// explains the basic drag-to-target move. Texts are shown to the player as
						// written, including spacing and punctuation.
						new Hint("Drag color from the fully colored circle. Color the glowing circle to complete the level.")
					},
					new List<Hint> {
						new Hint("Create green color by combining blue and yellow, then fill in the green glowing target.")
					},
					new List<Hint> {
						new Hint("Create green color by combining blue and yellow, then fill in the green glowing target.")
					},
					new List<Hint> {
						new Hint("Drag blue all the way to the green glowing target.")
					},
					new List<Hint> {
						new Hint("Take yellow and fill in the yellow target, combine it with blue and fill in the two greens, avoiding the yellow target.")
					},
					new List<Hint> {
						new Hint("Take blue and fill in the two green targets, avoiding yellow color."),
						new Hint("Take yellow and fill in the two green targets, one at a time.")
					},
					new List<Hint> {
						new Hint("Take blue and fill in the two green targets, avoiding yellow color."),
						new Hint("Take yellow and fill in the two green targets, one at a time.")
					},
					new List<Hint> {
						new Hint("First fill in the yellow target, then combine yellow with red to resolve the orange target.")
					},
					new List<Hint> {
						new Hint("First fill in the red target, then combine red with yellow to resolve the orange target.")
					},
					new List<Hint> {
						new Hint("First fill in the yellow target, then combine yellow with red to resolve the orange target.")
					},
					new List<Hint> {
						new Hint("First fill in the blue target, then combine blue with red to resolve the two purple targets.")
					},
					new List<Hint> {
						new Hint("First fill in the blue target, then combine blue with red to resolve the purple target.")
					},
					new List<Hint> {
						new Hint("First fill in the blue target, then combine blue with red to resolve the two purple targets.")
					},
					new List<Hint> {
						new Hint("First fill in the blue target, then combine blue with red to resolve the purple target.")
					},
					new List<Hint> {
						new Hint("First fill in the red target, then combine red with yellow to resolve the orange target.")
					},
					new List<Hint> {
						new Hint("First fill in the blue targets, then combine blue with yellow to resolve the three green targets.")
					},
					new List<Hint> {
						new Hint("First fill in the blue target, avoiding the yellow one."),
						new Hint("Solve the yellow target, avoiding the blue one, then solve the upper green target."),
						new Hint("Combine blue and yellow to solve the lower green target.")
					},
					new List<Hint> {
						new Hint("First fill in the blue target, going through the left purple target."),
						new Hint("Solve the red target going through the right purple target, then solve the left purple target."),
						new Hint("Take blue and solve the purple target on the right")
					},
					new List<Hint> {
						new Hint("First fill in the lower left blue target, using the upper blue color."),
						new Hint("Use red to solve the two red targets, then solve the purple target on the upper left."),
						new Hint("Use the upper right blue color to solve the remaining two purple targets.")
					},
					new List<Hint> {
						new Hint("Use the bridge to cross color on the other side and solve the two targets.")
					},
					new List<Hint> {
						new Hint("First fill in the yellow target using the bridge."),
						new Hint("Combine yellow with red to solve the orange target.")
					},
					new List<Hint> {
						new Hint("First fill in the blue targets, then combine blue with red to fill in the purple targets.")
					},
					new List<Hint> {
						new Hint("First fill in the blue target, avoiding the yellow targets and using the bridge."),
						new Hint("Fill in the yellow targets avoiding the blue color.")
					},
					new List<Hint> {
						new Hint("Use the two bridges to solve the three objectives, colors will not overlap.")
					},
					new List<Hint> {
						new Hint("Solve the blue target using the bridge, then combine blue with red to solve the purple targets.")
					},
					new List<Hint> {
						new Hint("First fill in the blue target using the two bridges and avoiding the yellow targets."),
						new Hint("Solve the two yellow targets using the bridges and avoiding blue color")
					},
					new List<Hint> {
						new Hint("Fill in the two red targets using the bridge."),
						new Hint("Solve the yellow targets using the bridge and avoiding red color.")
					},
					new List<Hint> {
						new Hint("First fill in the yellow target using the bridge, then fill in the two greens with yellow."),
						new Hint("Solve the blue target using the bridge, then combine blue with yellow to solve the two greens")
					},
					new List<Hint> {
						new Hint("First fill in the red target using the bridge and going through the orange target."),
						new Hint("Solve the yellow target using the bridge, then go up over the red trace to solve orange.")
					},
					new List<Hint> {
						new Hint("Fill in the yellow target, then the red one using the bridge."),
						new Hint("Combine red and yellow to solve the four orange targets.")
					},
					new List<Hint> {
						new Hint("Solve the two blue targets using the bridge and going through the purple target."),
						new Hint("Solve the two red targets, first going to the left side, then going back and to the right side."),
						new Hint("Solve the purple target.")
					},
					new List<Hint> {
						new Hint("First solve the red target, then combine red and yellow to solve the four orange targets. ")
					},
					new List<Hint> {
						new Hint("Don't use the upper red and lower yellow to solve the level."),
						new Hint("Use the upper yellow to solve the two yellow targets."),
						new Hint("Use the lower red to solve the two red targets.")
					},
					new List<Hint> {
						new Hint("Solve the left side taking yellow to fill in orange, combine yellow with red and solve orange."),
						new Hint("Solve the middle part combining red and blue and filling in the two purple targets."),
						new Hint("Solve the right side taking yellow to fill in green, combine yellow with blue and solve green.")
					},
					new List<Hint> {
						new Hint("Take each color to solve the corresponding color without overlapping another color.")
					},
					new List<Hint> {
						new Hint("Take each color to solve the corresponding color without overlapping another color.")
					},
					new List<Hint> {
						new Hint("Take yellow to fill in the orange and green targets."),
						new Hint("Take blue to fill in the purple target and then solve green."),
						new Hint("Take red to solve purple, and then orange.")
					},
					new List<Hint> {
						new Hint("Take yellow to fill in the orange and green targets."),
						new Hint("Take blue to fill in the purple target and then solve green."),
						new Hint("Take red to solve purple, and then orange.")
					},
					new List<Hint> {
						new Hint("Take yellow to fill in green, solving the two yellow targets."),
						new Hint("Take blue to fill in the two purple targets, then solve green."),
						new Hint("Solve the red target, then continue over blue to solve the two purple targets.")
					},
					new List<Hint> {
						new Hint("Take blue to fill in the blue, purple and green targets, then solve the greens."),
						new Hint("Take the left red and solve the red and purple targets on the left side."),
						new Hint("Take the right red and solve the red and purple targets on the right side.")
					},
					new List<Hint> {
						new Hint("Take the right red through the two purple targets, then red and orange ones."),
						new Hint("Solve blue and then the two purple targets."),
						new Hint("Solve yellow and then orange."),
						new Hint("Solve the remaining red target.")
					},
					new List<Hint> {
						new Hint("Solve the yellow target, going through the green one."),
						new Hint("Solve blue, and then green."),
						new Hint("Solve red, then combine red with blue to solve the two purple targets.")
					},
					new List<Hint> {
						new Hint("Take blue through the green targets, then over red to solve purple."),
						new Hint("Use yellow to solve the two greens.")
					},
					new List<Hint> {
						new Hint("Take blue and fill in all targets, then combine it with red to solve purple."),
						new Hint("Use yellow to solve green.")
					},
					new List<Hint> {
						new Hint("First fill in the red target going through the lower right orange target."),
						new Hint("Take yellow and fill in all yellow and green targets."),
						new Hint("Combine yellow with red to solve the orange targets."),
						new Hint("Use blue to solve the two green targets.")
					}
				}
			},
			{ 2, new List<List<Hint>>{
					new List<Hint>{
						// Pack 2 levels also use "clear", where one colour is dragged over another
						// to remove it. That is why many of these hints create a colour path and
						// then clear it.
						new Hint ("Take red over yellow to form orange, then clear orange using blue."),
						new Hint ("Combine red and blue to solve the purple target.")
					},
					new List<Hint>{
						new Hint ("Take yellow over red to form orange and clear blue."),
						new Hint ("Solve the two orange targets.")
					},
					new List<Hint>{
						new Hint ("Combine blue and red to solve the purple target."),
						new Hint ("Use yellow to clear purple and solve yellow.")
					},
					new List<Hint>{
						new Hint ("Combine blue and yellow to solve the green target."),
						new Hint ("Use red to clear green and solve red.")
					},
					new List<Hint>{
						new Hint ("Save red one circle near blue."),
						new Hint ("Bring yellow over red to solve orange."),
						new Hint ("Bring blue over yellow to solve green ."),
						new Hint ("Bring red over blue to solve purple.")
					},
					new List<Hint>{
						new Hint ("Take yellow near blue, blue near red and take red to solve orange."),
						new Hint ("Solve green and then purple.")
					},
					new List<Hint>{
						new Hint ("First solve orange, then purple."),
						new Hint ("Combine yellow with blue to clear the upper red and solve the green target.")
					},
					new List<Hint>{
						new Hint ("Take yellow over blue and solve green."),
						new Hint ("Combine red and yellow to solve the lower orange target."),
						new Hint ("Clear green to solve the upper orange target.")
					},
					new List<Hint>{
						new Hint ("Clear red using yellow and blue, then solve all green targets.")
					},
					new List<Hint>{
						new Hint ("Clear blue using yellow and red, then solve all orange targets.")
					},
					new List<Hint>{
						new Hint ("First solve blue, then green, making sure you still have yellow."),
						new Hint ("Combine yellow with red to fill in the lower orange."),
						new Hint ("Clear blue to fill in the upper orange target.")
					},
					new List<Hint>{
						new Hint ("Clear red using blue and yellow."),
						new Hint ("Now solve yellow and then the two greens.")
					},
					new List<Hint>{
						new Hint ("Solve purple and create a purple path in front of the yellow targets."),
						new Hint ("Use yellow to clear purple and solve the three yellow targets.")
					},
					new List<Hint>{
						new Hint ("First solve blue, avoiding the lower purple target."),
						new Hint ("Solve red, then combine red and blue to solve the two purple targets."),
						new Hint ("Take purple in front of the yellow target, then clear it with yellow to solve the yellow target.")
					},
					new List<Hint>{
						new Hint ("Take blue into the green and purple targets."),
						new Hint ("Solve green and make a green path in front of the red target."),
						new Hint ("Clear green with red to solve red, then solve purple.")
					},
					new List<Hint>{
						new Hint ("Solve red, then bring blue over red to create a purple path in fron of the yellow target."),
						new Hint ("Clear purple with yellow to solve the yellow target."),
						new Hint ("Solve the two green targets.")
					},
					new List<Hint>{
						new Hint ("Save blue in the yellow target."),
						new Hint ("Using yellow, create a green path in front of the red targets, then solve the red targets."),
						new Hint ("Combine blue and red to make a path of purple in front of the yellow target."),
						new Hint ("Solve the yellow target.")
					},
					new List<Hint>{
						new Hint ("First solve the red target, then the purple one."),
						new Hint ("Use yellow to clear purple and solve the yellow target.")
					},
					new List<Hint>{
						new Hint ("Take blue and fill in the blue, purple and green targets."),
						new Hint ("Solve purple and take red over blue to create purple in the orange target."),
						new Hint ("Solve green and clear purple with yellow."),
						new Hint ("Combine yellow with red to solve orange.")
					},
					new List<Hint>{
						new Hint ("Take yellow and fill in the yellow, green and orange targets."),
						new Hint ("Solve orange and create an orange path in front of the blue target."),
						new Hint ("Clear orange to solve blue and green and create a green path between red and the red target."),
						new Hint ("Now clear green with red to solve the red target.")
					},
					new List<Hint>{
						new Hint ("Take yellow to fill in the green target."),
						new Hint ("Combine blue with the first yellow circle in his way and create a green path between red and the red target"),
						new Hint ("Solve red going through the orange target."),
						new Hint ("Take yellow and solve orange and create an orange path between blue and the blue target."),
						new Hint ("Solve the blue target, then the green one."),
						new Hint ("Combine red and blue to solve and clear orange to solve the purple target")
					},
					new List<Hint>{
						new Hint ("Take blue and fill in green and purple, then take yellow and solve green."),
						new Hint ("Use red to clear green and solve purple."),
						new Hint ("Combine yellow and orange and clear your way through to solve orange.")
					},
					new List<Hint>{
						new Hint ("Take yellow over blue and solve the three green targets."),
						new Hint ("Solve red and clear the lower right circle of green to make way for yellow."),
						new Hint ("Combine yellow and red to solve orange.")
					},
					new List<Hint>{
						new Hint ("First solve the two yellow targets and create an orange path between blue and the blue target."),
						new Hint ("Solve blue, then create a green path between red and the red targets."),
						new Hint ("Solve the red targets.")
					},
					new List<Hint>{
						new Hint ("In the upper fish solve yellow and take yellow in the two green targets."),
						new Hint ("Take blue in the left green target then clear this target with red to solve blue."),
						new Hint ("Now solve the two greens."),
						new Hint ("In the lower fish, solve red going through the yellow target, then yellow over the first red circle in his way."),
						new Hint ("Clear orange with blue and solve blue, taking blue in green as well."),
						new Hint ("Create a purple path between yellow and the yellow target and solve yellow, then green.")
					},
					new List<Hint>{
						new Hint ("Solve the two red targets, then fill in the two orange targets with yellow."),
						new Hint ("Take yellow and solve the two greens going through only one orange target."),
						new Hint ("Use red to solve the two orange targets.")
					},
					new List<Hint>{
						new Hint ("Take red near yellow on the upper side."),
						new Hint ("Take yellow to solve orange going through the line below it."),
						new Hint ("Create a green path between the upper right red circle and the red target."),
						new Hint ("Clear green with red to solve the red target.")
					},
					new List<Hint>{
						new Hint ("Take blue in the blue, green and purple targets."),
						new Hint ("Use yellow to solve green."),
						new Hint ("Use red to solve purple and create purple in the blue target, making sure you still have red."),
						new Hint ("Use yellow to clear purple and solve orange, then bring orange in the blue target."),
						new Hint ("Clear orange with blue to solve the blue target.")
					},
					new List<Hint>{
						new Hint ("Save red in green, yellow in purple and blue in orange."),
						new Hint ("Solve blue, then yellow, then red."),
						new Hint ("Now solve orange, then green, then purple")
					},
					new List<Hint>{
						new Hint ("Take yellow in green, then solve the lower red, then orange."),
						new Hint ("Solve green and create a green path between red and the red target."),
						new Hint ("Solve red and then purple.")
					},
					new List<Hint>{
						new Hint ("First solve blue, then purple."),
						new Hint ("Solve orange by clearing blue using yellow and red.")
					},
					new List<Hint>{
						new Hint ("Clear the lower left red to solve yellow, then solve orange."),
						new Hint ("Take orange over the upper left yellow, then clear it with blue to solve blue, and then purple.")
					},
					new List<Hint>{
						new Hint ("Solve the two red targets, then save blue in the lower left corner instead of red."),
						new Hint ("Solve yellow, and then the green targets."),
						new Hint ("Now solve the purple target.")
					},
					new List<Hint>{
						new Hint ("First solve the left yellow target going through the left red target, then the right red target."),
						new Hint ("Solve blue by creating orange on the lower line and clearing it."),
						new Hint ("Now solve the right yellow target and then the left red target.")
					},
					new List<Hint>{
						new Hint ("First solve the two yellow targets and create a green path between red and the red target."),
						new Hint ("Solve red and then solve blue.")
					},
					new List<Hint>{
						new Hint ("Take blue in the lower green target, then solve purple, and then orange."),
						new Hint ("Now solve blue and finally the two greens.")
					},
					new List<Hint>{
						new Hint ("Take blue in purple target through the right side and solve yellow through the left side."),
						new Hint ("Take the upper right red to create purple and solve purple crossing the bridge."),
						new Hint ("Now solve orange using the lower left red.")
					},
					new List<Hint>{
						new Hint ("Solve red and take purple in the blue target."),
						new Hint ("Solve yellow by clearing purple."),
						new Hint ("Create an orange path between blue and the blue target and solve blue.")
					},
					new List<Hint>{
						new Hint ("Save blue one circle to the left and do the same for yellow."),
						new Hint ("Create a green path between red and the red target and solve red."),
						new Hint ("Solve purple and create a purple path between yellow and the yellow target."),
						new Hint ("Solve orange and then green.")
					},
					new List<Hint>{
						new Hint ("Solve blue by crossing the bridge and through the red target."),
						new Hint ("Create green in the red target by crossing the bridge with yellow."),
						new Hint ("Now solve red crossing the bridge through and going through the yellow target."),
						new Hint ("On the right side create a purple path between yellow and the yellow target, then solve yellow.")
					},
					new List<Hint>{
						new Hint ("Save blue in the upper right corner of the middle square."),
						new Hint ("Solve green by going with yellow to the down and left sides of the middle square."),
						new Hint ("Solve the red target going through the orange target."),
						new Hint ("Using yellow solve the orange target."),
						new Hint ("Use blue to clear orange and combine it with red to solve purple.")
					},
					new List<Hint>{
						new Hint ("Take red in the upper left orange target and yellow in the lower right orange target."),
						new Hint ("Take red over blue and solve purple."),
						new Hint ("Create a purple path between yellow and the yellow target and solve yellow."),
						new Hint ("Now solve the two orange targets.")
					},
					new List<Hint>{
						new Hint ("Take yellow to the upper left green and blue to the lower right green."),
						new Hint ("Bring red over yellow and save orange right above the blue target."),
						new Hint ("Bring red over blue and save purple right below the yellow target."),
						new Hint ("Create a purple path between yellow and the yellow target and solve yellow."),
						new Hint ("Create an orange path between blue and the blue target and solve blue."),
						new Hint ("Now solve the two greens.")
					},
					new List<Hint>{
						new Hint ("Solve the two reds going through the upper yellow target."),
						new Hint ("Create an orange path between blue and the upper blue target, clearing the solved red."),
						new Hint ("Save yellow right above the lower left green target, then solve the two greens."),
						new Hint ("Solve the red target and then the purple one."),
						new Hint ("Clear green with red, then create a purple target between yellow and the yellow targets."),
						new Hint ("Now solve the two yellow targets.")
					},
					new List<Hint>{
						new Hint ("Take red in the center and create purple going with blue through the purple target."),
						new Hint ("Solve yellow and then purple."),
						new Hint ("Create orange in the blue target, then solve blue."),
						new Hint ("Bring yellow over red and solve the orange target.")
					}
				}
			}
		};
	}
}
