// The start: builds the scene, then runs typed commands from standard input, one a line, and prints
// the screen after each: tap <component>.<method> [argument], swipe <dx> <dy>, stick <x> <y>,
// wait <seconds>. Lines starting with # are skipped.
using System;
using System.Globalization;
using UnityEngine;

scene.start();
Engine.frame();
Console.WriteLine(scene.screen());
string line;
while ((line = Console.ReadLine()) != null) {
	var word = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
	if (word.Length == 0 || word[0].StartsWith('#')) {
		continue;
	}
	Console.WriteLine("> " + line.Trim());
	float number(int i) => float.Parse(word[i], CultureInfo.InvariantCulture);
	try {
		switch (word[0]) {
			case "tap":
				scene.tap(word[1], word.Length > 2 ? word[2] : null);
				Engine.frame();
				break;
			case "swipe":
				scene.swipe(number(1), number(2));
				break;
			case "stick":
				scene.stick(number(1), number(2));
				Engine.frame();
				break;
			case "wait":
				Engine.run(number(1));
				break;
			default:
				Console.WriteLine("commands: tap <component>.<method> [argument], swipe <dx> <dy>, stick <x> <y>, wait <seconds>");
				continue;
		}
	} catch (Exception e) {
		Console.WriteLine("cannot: " + (e.InnerException ?? e).Message);
		continue;
	}
	Console.WriteLine(scene.screen());
}
