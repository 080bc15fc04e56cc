<?xml version="1.0" encoding="utf-8"?>
<!-- Worksheet to script: each region's math becomes an "insert" of its RL request, in order;
     the script ends by waiting for all values. ml:define, ml:eval and ml:apply become the
     s-expressions (define ...), (eval ...) and (op args...); ml:id and ml:real are written as is. -->
<xsl:stylesheet version="1.0" xmlns:xsl="http://www.w3.org/1999/XSL/Transform"
    xmlns:ws="http://schemas.selnozo.com/worksheet30" xmlns:ml="http://schemas.selnozo.com/math30">
  <xsl:output method="text"/>
  <xsl:template match="/">
    <xsl:for-each select="//ws:region/ws:math/*">
      <xsl:text>insert </xsl:text>
      <xsl:apply-templates select="."/>
      <xsl:text>&#10;</xsl:text>
    </xsl:for-each>
    <xsl:text>wait all&#10;</xsl:text>
  </xsl:template>
  <xsl:template match="ml:define">(define <xsl:apply-templates select="*[1]"/><xsl:text> </xsl:text><xsl:apply-templates select="*[2]"/>)</xsl:template>
  <xsl:template match="ml:eval">(eval <xsl:apply-templates select="*[1]"/>)</xsl:template>
  <xsl:template match="ml:apply">(<xsl:apply-templates select="*[1]" mode="op"/><xsl:for-each select="*[position() &gt; 1]"><xsl:text> </xsl:text><xsl:apply-templates select="."/></xsl:for-each>)</xsl:template>
  <xsl:template match="ml:plus" mode="op">+</xsl:template>
  <xsl:template match="ml:minus" mode="op">-</xsl:template>
  <xsl:template match="ml:mult" mode="op">*</xsl:template>
  <xsl:template match="ml:div" mode="op">/</xsl:template>
  <xsl:template match="ml:id" mode="op"><xsl:value-of select="normalize-space(.)"/></xsl:template>
  <xsl:template match="ml:id|ml:real"><xsl:value-of select="normalize-space(.)"/></xsl:template>
</xsl:stylesheet>
