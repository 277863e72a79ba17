// This file is used by Code Analysis to maintain SuppressMessage 
// attributes that are applied to this project.
// Project-level suppressions either have no target or are given 
// a specific target and scoped to a namespace, type, member, etc.

using System.Diagnostics.CodeAnalysis;

[assembly: SuppressMessage("Style", "ReactiveUIFODY1108:Use **[Reactive]** attribute to add one of these", Justification = "<Pending>", Scope = "namespaceanddescendants", Target = "~N:Courier.Droid.Services")]
[assembly: SuppressMessage("Style", "ReactiveUIFODY1108:Use **[Reactive]** attribute to add one of these", Justification = "<Pending>", Scope = "namespaceanddescendants", Target = "~N:Courier.Droid.Factories")]
