// Task is System.Threading.Tasks.Task in every file of the UI; Domain.Entities also has a class Task, which
// files importing both namespaces would otherwise find ambiguous.
global using Task = System.Threading.Tasks.Task;
