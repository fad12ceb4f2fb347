/*
 * Native half of TalsaRel (TalsaRel/src/TalsaRel.cs): the "__Internal" entries the C# class imports,
 * written against the GCC Objective-C runtime and GNUstep Base.
 */
#import <Foundation/Foundation.h>
#include <objc/runtime.h>
#include <stdint.h>
#include <stdlib.h>
#include <string.h>

/** The C# CallbackFunction: gets the ten argument slots, returns the method's object result. */
typedef void *(*TalsaRelCallback)(void **arguments);

static TalsaRelCallback sCallback;

/** Bytes of the last non-object return value, kept until the next call on the same thread. */
static __thread void *sReturnBytes;
static __thread size_t sReturnCapacity;

/** The thread's outer autorelease pool, made once, as the app's main loop would hold one. */
static __thread NSAutoreleasePool *sPool;

/** Makes the calling (.NET) thread known to GNUstep and gives it an autorelease pool. */
static void TalsaRel_Enter(void)
{
	if (sPool == nil)
	{
		GSRegisterCurrentThread();
		sPool = [NSAutoreleasePool new];
	}
}

/** Number of arguments a selector takes: one per colon. */
static int TalsaRel_ArgumentCount(const char *name)
{
	int count = 0;
	for (; *name != '\0'; name++)
	{
		if (*name == ':')
			count++;
	}
	return count;
}

/**
 * The one body of every method added with TalsaRel_AddMethod: fills the slots the C# Arguments class
 * reads ([0] the address of self, [1] the selector name, [2..9] the arguments) and returns what the
 * C# callback returns. Arguments are pointer-sized (objects or C strings).
 */
static id TalsaRel_MethodBody(id self, SEL _cmd, void *a0, void *a1, void *a2, void *a3,
	void *a4, void *a5, void *a6, void *a7)
{
	void *given[8] = { a0, a1, a2, a3, a4, a5, a6, a7 };
	void *slots[10] = { &self, (void *)sel_getName(_cmd) };
	int count = TalsaRel_ArgumentCount(sel_getName(_cmd));
	int i;

	for (i = 0; i < count && i < 8; i++)
		slots[i + 2] = given[i];
	if (sCallback == NULL)
		return nil;
	return (id)sCallback(slots);
}

void TalsaRel_SetCallback(TalsaRelCallback callback)
{
	sCallback = callback;
}

Class TalsaRel_CreateClass(const char *szClassName, const char *szSuperClassName)
{
	TalsaRel_Enter();
	return objc_allocateClassPair(objc_getClass(szSuperClassName), szClassName, 0);
}

void TalsaRel_AddProtocol(Class pClass, const char *szProtocolName)
{
	Protocol *protocol = objc_getProtocol(szProtocolName);

	if (protocol != NULL)
		class_addProtocol(pClass, protocol);
}

/** Adds an instance method run by C#; with no types given, it takes and returns objects. */
void TalsaRel_AddMethod(Class pClass, const char *szMethodName, const char *szTypes)
{
	char types[16] = "@@:";
	int count = TalsaRel_ArgumentCount(szMethodName);
	int i;

	if (szTypes == NULL)
	{
		for (i = 0; i < count && i < 8; i++)
			strcat(types, "@");
		szTypes = types;
	}
	class_addMethod(pClass, sel_registerName(szMethodName), (IMP)TalsaRel_MethodBody, szTypes);
}

void TalsaRel_RegisterClass(Class pClass)
{
	objc_registerClassPair(pClass);
}

Class TalsaRel_GetClass(const char *szClassName)
{
	TalsaRel_Enter();
	return objc_getClass(szClassName);
}

/**
 * Calls szMethodName on pInstance (an object or a class), copying argument i from pArgs[i]. An object,
 * class, selector or pointer result is returned with *ppReturnedBytes set to NULL (void gives nil);
 * any other result is copied to a buffer, *ppReturnedBytes points at it and its length is returned.
 */
void *TalsaRel_CallMethod(id pInstance, const char *szMethodName, void **pArgs, int32_t argsCount,
	void **ppReturnedBytes)
{
	SEL selector = sel_registerName(szMethodName);
	NSMethodSignature *signature;
	NSInvocation *invocation;
	const char *returnType;
	NSUInteger length;
	void *result = NULL;
	int i;

	TalsaRel_Enter();
	*ppReturnedBytes = NULL;
	if (pInstance == nil)
		return NULL;
	signature = [pInstance methodSignatureForSelector: selector];
	if (signature == nil)
	{
		NSLog(@"TalsaRel: %s does not respond to %s", object_getClassName(pInstance), szMethodName);
		return NULL;
	}
	invocation = [NSInvocation invocationWithMethodSignature: signature];
	[invocation setTarget: pInstance];
	[invocation setSelector: selector];
	for (i = 0; i < argsCount && i + 2 < (int)[signature numberOfArguments]; i++)
		[invocation setArgument: pArgs[i] atIndex: i + 2];
	[invocation invoke];

	returnType = [signature methodReturnType];
	while (*returnType != '\0' && strchr("rnNoORV", *returnType) != NULL)
		returnType++;
	switch (*returnType)
	{
	case 'v':
		return NULL;
	case '@': case '#': case ':': case '*': case '^':
		[invocation getReturnValue: &result];
		return result;
	}
	length = [signature methodReturnLength];
	if (length > sReturnCapacity)
	{
		sReturnBytes = realloc(sReturnBytes, length);
		sReturnCapacity = length;
	}
	[invocation getReturnValue: sReturnBytes];
	*ppReturnedBytes = sReturnBytes;
	return (void *)(intptr_t)length;
}
